/*
 * Returns the QR additional data as the AdditionalDataFieldTemplate object of
 * MeezaDigitalIntegrationAdapter.QRParser.
 */
using System;
using System.Collections.Generic;
using MeezaDigitalIntegrationAdapter.QRParser;

namespace Common.Message.CubeMessages.PayLink
{
    public class GetAdditionalDataRes : PayLinkResponseBase
    {
        public AdditionalDataFieldTemplate AdditionalData { get; set; }
    }
}
