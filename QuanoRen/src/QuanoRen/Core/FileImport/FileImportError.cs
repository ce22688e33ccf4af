namespace QuanoRen.Core.FileImport
{
    public class FileImportError
    {
        public string Title;
        public string Message;
        public string WarningNotification;
        public FileImportErrorType ErrorType;

        /// <summary>
        /// Only message is required. The defaults are the title "Oops", no warning notification and
        /// DEFAULT, which offers a next step.
        /// </summary>
        public FileImportError(string message, string title = "Oops", string warningNotification = "", FileImportErrorType errorType = FileImportErrorType.DEFAULT)
        {
            Message = message;
            Title = title;
            ErrorType = errorType;
            WarningNotification = warningNotification;
        }
    }

    /// <summary>
    /// Numeric values follow declaration order, so inserting a member shifts the values of those
    /// after it.
    /// </summary>
    public enum FileImportErrorType
    {
        // Generic error allowing user to take next step such as Retry or Cancel
        DEFAULT,
        // Generic error not allowing user to take next step such as Retry or Cancel
        DEFAULT_NO_NEXT_ACTION,
        // Import failed because of 3dview-agent service, users allowed to Retry import
        SERVICE_FAILURE_ALLOW_TO_RETRY,
        // Import failed because of 3dview-agent service, users are not allowed to Retry the import
        SERVICE_FAILURE_NOT_ALLOW_TO_RETRY,
        // The file is too big to be processed, users are not allowed to Retry the import
        RESOURCE_SIZE_LIMIT_EXCEEDED,
        // Resource is not computer generated. We should allow user to try another file.
        USE_ANOTHER,
        // Assets was added but not with the best quality
        WARNING
    }
}
