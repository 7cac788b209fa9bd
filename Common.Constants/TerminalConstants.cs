/*
 * Holds string constants for terminal management. Most values repeat their own names. A few are
 * English messages or composite format strings for string.Format, and File holds a parameter type
 * name that differs from its own.
 */
using System;
using System.Collections.Generic;

namespace Common.Constants
{
    public static class TerminalConstants
    {
        /// <summary>
        /// Two placeholders: string.Format(ActionOneValueFormat, "Port", "8080") gives "Port:
        /// 8080".
        /// </summary>
        public const string ActionOneValueFormat = "{0}: {1}";
        /// <summary>
        /// Three placeholders: the arguments "Port", "80", "8080" give "Port: 80 to 8080".
        /// </summary>
        public const string ActionTwoValueFormat = "{0}: {1} to {2}";
        public const string ActiveTerminalFirst = "ActiveTerminalFirst";
        public const string BulkUploadEmptyPurchaseDate = "BulkUploadEmptyPurchaseDate";
        public const string BulkUploadFormatePurchaseDate = "BulkUploadFormatePurchaseDate";
        public const string BulkUploadMerchantNotExist = "BulkUploadMerchantNotExist";
        public const string ConfigurationProfileId = "ConfigurationProfileId";
        public const string DeleteTerminalFirst = "DeleteTerminalFirst";
        /// <summary>
        /// The type of the parameter whose values are the ids of a configuration's files (ConfigParameterTypeEnum.FileCategory)
        /// </summary>
        public const string File = "FileCategory";
        /// <summary>
        /// Unlike File, FileAdd and the other File* names hold their own identifiers as values.
        /// </summary>
        public const string FileAdd = "FileAdd";
        public const string FileChange = "FileChange";
        public const string FileDelete = "FileDelete";
        /// <summary>
        /// One placeholder for the file name: with "a.bin" it reads "A file named a.bin already
        /// exists."
        /// </summary>
        public const string FileExistsError = "A file named {0} already exists.";
        public const string FileUploadTerminalModelNotExist = "FileUploadTerminalModelNotExist";
        public const string FileUploadTerminalTypeNotExist = "FileUploadTerminalTypeNotExist";
        public const string InvalidFileFormat = "InvalidFileFormat";
        /// <summary>
        /// The leading and trailing spaces let this sit between two words when concatenated, as in
        /// "FileAdd on template T1".
        /// </summary>
        public const string OnTemplate = " on template ";
        public const string OnTerminal = " on terminal ";
        public const string ParameterAdd = "ParameterAdd";
        public const string ParameterChange = "ParameterChange";
        public const string ParameterDelete = "ParameterDelete";
        public const string TemplateWithSameName = "A template with the same name already exists.";
        public const string TerminalDeployed = "TerminalDeployed";
        public const string TerminalFileList = "TerminalFileList";
        public const string TerminalId = "TerminalId";
        public const string TerminalIdAlreadyExist = "TerminalIdAlreadyExist";
        public const string TerminalModelIdNotValid = "TerminalModelIdNotValid";
        public const string TerminalSerialAlreadyExist = "TerminalSerialAlreadyExist";
        public const string TerminalSerialAlreadyExistInFile = "TerminalSerialAlreadyExistInFile";
    }
}
