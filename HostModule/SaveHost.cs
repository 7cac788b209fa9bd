/*
 * Saves a host and keeps its BINs and transaction routes in step with the request. Execute first
 * rejects any requested BIN already owned by another host. It then fills a missing message type,
 * saves the host and reconciles stored BINs against requested ones: removed BINs are deleted,
 * routes are cleared and rebuilt, and new BINs are stored and routed. AddTransactionRoute adds one
 * route per bank linked to the host, skipping routes that already exist.
 */
using Common.DbPropertyLayer;
using Common.Message.HostMessages;
using Framework.Core;
using SOLRANEX.DBHelper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace HostModule
{

    public class SaveHost : SaveHost<SaveHostReq, SaveHostRes>
    {
    }

    public class SaveHost<T, R> : TransformOperationBase<T, R>
        where T : SaveHostReq, new()
        where R : SaveHostRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            if (requestParameter.HostBINs != null)
            {
                // Collects the BINs of every other host. If another host owns 411111 and the
                // request lists 411111 and 422222, the intersection is {411111}, and the save
                // fails with "The following BINs already exist: 411111" before anything is
                // written.
                IEnumerable<int> bankIdsList = HostBINsDBHelper.SelectAllHostBIN().Where(s => s.HostRefID != requestParameter.Host.HostRefId).Select(x => x.BIN);
                int[] binId = requestParameter.HostBINs.Select(x => x.BIN).ToArray();
                int[] bankIds = bankIdsList.Intersect(binId).ToArray();
                if (bankIds.Length > 0)
              {
                    responseParameter.Success = Framework.Definitions.SuccessEnum.Failure;
                    if (responseParameter.Errors == null)
                    {
                        responseParameter.Errors = new List<string>();
                    }
              
                    responseParameter.Errors.Add("The following BINs already exist: " +
                                                 string.Join(",", bankIds.Select(p => p.ToString()).ToArray()));
                    return;
                }
              }

            
            if (requestParameter.Host != null)
            {
                // When a positive message format is given without a message type (null or 0), the
                // type is copied from the stored format record.
                if (requestParameter.Host.CommunicationMessageFormatId != null && requestParameter.Host.CommunicationMessageFormatId > 0 && (requestParameter.Host.CommuncationMessageTypeId == null || requestParameter.Host.CommuncationMessageTypeId == 0))
                {
                    var msgFormatGet = CommunicationMessageFormatDBHelper.GetCommunicationMessageFormat(Convert.ToInt32(requestParameter.Host.CommunicationMessageFormatId));
                    requestParameter.Host.CommuncationMessageTypeId = msgFormatGet.MessageTypeId;
                }

                // The id returned here is what new BINs and transaction routes are linked to.
                responseParameter.HostId = HostsDBHelper.SaveHost(requestParameter.Host);

                if (requestParameter.HostBINs != null)
                {
                    //get related bank ids based on host ref id
                    var bankIdsList = BankHostsDBHelper.GetBanksByHostRefId(responseParameter.HostId);
                    var dbHostBins = HostBINsDBHelper.SelectHostBINListByHostRefId(requestParameter.Host.HostRefId);
                    // These are the stored BINs for the request's HostRefId. If there are none,
                    // the else branch inserts and routes every requested BIN as new.
                    var existingHostBins = HostBINsDBHelper.SelectAllHostBIN().Where(x => x.HostRefID == requestParameter.Host.HostRefId);
                    if (existingHostBins.Any())
                    {
                        bool removedAny = false;

                        //delete not exist hostBin from Database
                        foreach (var id in existingHostBins.Select(x => x.Id).Except(requestParameter.HostBINs.Select(s => s.Id)))
                        {
                            // Stored BINs whose Id is absent from the request are deleted, and
                            // each deletion clears this host's routes for every linked bank. With
                            // stored Ids {1,2} and request Ids {1,0}, Id 2 is deleted.
                            HostBINsDBHelper.DeleteHostBINById(id);
                            removedAny = true;

                            //delete transaction route for this host
                            foreach (long i in bankIdsList)
                            {
                                TransactionRouteDBHelper.DeleteTransactionRoute(i, responseParameter.HostId);
                            }
                        }

                        //restore transaction routes for remaining hostBins
                        if (removedAny)
                        {
                            // Route deletion works per bank and host, not per BIN, so routes for
                            // BINs that are both requested and already stored are recreated here.
                            foreach (int item in requestParameter.HostBINs.Select(x => x.BIN)
                                .Intersect(existingHostBins.Select(x => x.BIN)))
                            {
                                AddTransactionRoute(responseParameter, bankIdsList, item);
                            }
                        }

                        // Handles requested BINs not yet stored. If stored BINs 400000 (Id 1) and
                        // 500000 (Id 2) meet a request with 400000 (Id 1) and 600000 (Id 0), only
                        // 600000 is saved here and routed.
                        foreach (int item in requestParameter.HostBINs.Select(x => x.BIN)
                            .Except(existingHostBins.Select(x => x.BIN)))
                        {
                            // Except yields distinct BINs, so a BIN listed twice in the request is
                            // saved only once, from its first entry.
                            var hostBin = requestParameter.HostBINs.FirstOrDefault(x => x.BIN == (item));
                            if (hostBin != null)
                            {
                                hostBin.HostRefID = responseParameter.HostId;
                                hostBin.CreateDate = DateTime.Now;
                               HostBINsDBHelper.SaveHostBINs(hostBin);

                            }
                              AddTransactionRoute(responseParameter, bankIdsList, item);
                           
                        }

                    }
                    else
                    {
                        foreach (var hostBin in requestParameter.HostBINs)
                        {
                            hostBin.HostRefID = responseParameter.HostId;
                            hostBin.CreateDate = DateTime.Now;
                            HostBINsDBHelper.SaveHostBINs(hostBin);
                            AddTransactionRoute(responseParameter, bankIdsList, hostBin.BIN);
                        }

                    }
                }
            }
            responseParameter.Success = Framework.Definitions.SuccessEnum.Success;
        }



        /// <summary>
        /// Adds a route from the BIN, as a string, to this host for each bank in bankIdsList, but
        /// only where GetTransactionRoutes finds none for that BIN and bank. A null or empty bank
        /// list adds nothing.
        /// </summary>
        private void AddTransactionRoute(R responseParameter,List< long> bankIdsList,int item)
        {
            if (bankIdsList != null && bankIdsList.Count > 0)
            {
                foreach (long bankid in bankIdsList)
                {
                    //add transaction route if not exist
                    if (!TransactionRouteDBHelper.GetTransactionRoutes(
                            item.ToString(), bankid, 0).Any())
                        TransactionRouteDBHelper.SaveTransactionRoute(new TransactionRoute
                        {
                            BankId = bankid,
                            Bin = item.ToString(),
                            HostRefId = responseParameter.HostId
                        });
                }
            }
        }

        /// <summary>
        /// Re-initialises the shared MWServer instance from the web application's physical path
        /// when the base class calls this hook.
        /// </summary>
        protected override void AfterExecute(T requestParameter,R responseParameter)
        {
            Framework.Core.MWServer.Instance.InitMWServer(System.Web.Hosting.HostingEnvironment.ApplicationPhysicalPath);
        }
    }
}
