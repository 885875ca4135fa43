namespace priletix
{
    /// <summary>
    /// Represent member variables of a PrileTix exception.
    /// </summary>
    public class LSException: System.Exception
    {
        private readonly string fileName;
        private readonly string functionName;
        private readonly string explanation;
        private readonly string message;
        private readonly int errorCode;
        private readonly int lineNumber;

        /// <summary>
        /// The message is built once here. For example, functionName "Solve" with explanation "x"
        /// gives "ERROR [function Solve]: x".
        /// </summary>
        internal LSException(int errorCode, string fileName, int lineNumber, string functionName, string explanation) {
            this.errorCode = errorCode;
            this.fileName = fileName;
            this.lineNumber = lineNumber;
            this.functionName = functionName;
            this.explanation = explanation;
            this.message = "ERROR [function " + functionName + "]: " + explanation;
        }

        /// <summary>
        /// Log file name of the exception.
        /// 
        /// <returns>A string containing file name where the exception is raised.</returns>
        /// </summary>
        public string GetFileName() {
            return fileName;
        }

        /// <summary>
        /// Log line number of the exception.
        /// 
        /// <returns>An integer containing line number where the exception is raised.</returns>
        /// </summary>
        public int GetLineNumber() {
            return lineNumber;
        }

        /// <summary>
        /// Function name of the exception.
        /// 
        /// <returns>A string containing function name where the exception is raised.</returns>
        /// </summary>
        public string GetFunctionName() {
            return functionName;
        }

        /// <summary>
        /// Explanation of the exception.
        /// 
        /// <returns>A string containing explanation of the exception.</returns>
        /// </summary>
        public string GetExplanation() {
            return explanation;
        }

        /// <summary>
        /// Message of the exception. 'ERROR' [function `functionName`]: `explanation`
        /// 
        /// <returns>A string containing message of the exception.</returns>
        /// </summary>
        public string GetMessage() {
            return message;
        }

        /// <summary>
        /// Code of the exception.
        /// 
        /// <returns>A LSErrorCode instance containing code of the exception.</returns>
        /// </summary>
        public LSErrorCode GetErrorCode() {
            // A raw int cast to LSErrorCode. An undefined code still casts, giving an unnamed enum
            // value.
            return (LSErrorCode) errorCode;
        }

        public override string ToString()
        {
            return this.message;
        }

        /// <summary>
        /// The property forms return the same values as the matching Get methods.
        /// </summary>
        public string FileName => GetFileName();
        public int LineNumber => GetLineNumber();
        public string FunctionName => GetFunctionName();
        public string Explanation => GetExplanation();
        public LSErrorCode ErrorCode => GetErrorCode();
        /// <summary>
        /// Overriding Message, together with ToString, makes both return the formatted text. The
        /// type name and stack trace are left out.
        /// </summary>
        public override string Message => GetMessage();
    }
}
