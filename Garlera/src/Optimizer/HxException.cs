using System;
using Garlera.Optimizer;

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

namespace Garlera.Optimizer
{
	/// <summary>
	/// Exception thrown by GarleraOptimizer.<br></br>
	/// Provides more information about the exception thrown.
	/// </summary>
	[Serializable]
	public class HxException : Exception
	{
        private readonly string fileName;
        private readonly string functionName;
        private readonly string explanation;
        /// <summary>
        /// Built once in the constructor. The Message override returns it, because the base
        /// Exception is never given a message.
        /// </summary>
        private readonly string message;
        private readonly int errorCode;
        private readonly int lineNumber;

        /// <summary>
        /// Internal, so only this library creates instances. Wrapper-side checks pass error code 0
        /// and line -1.
        /// </summary>
        internal HxException(int errorCode, string fileName, int lineNumber, string functionName, string explanation)
        {
            this.errorCode = errorCode;
            this.fileName = fileName;
            this.lineNumber = lineNumber;
            this.functionName = functionName;
            this.explanation = explanation;
            // For example, functionName "CheckReadWriteCollection" with explanation "This
            // collection is read-only and cannot be modified" gives "ERROR [function
            // CheckReadWriteCollection]: This collection is read-only and cannot be modified".
            message = $"ERROR [function {functionName}]: {explanation}";
        }

        /// <summary>
        /// FileName in GarleraOptimizer where exception was thrown.<br></br>
        /// This file is part of GarleraOptimizer users are well advised not to look for it.
        /// </summary>
        /// <returns> The name of the file.</returns>
        public string GetFileName()
        {
            return fileName;
        }
        
        /// <summary>
		/// The line number file in GarleraOptimizer where exception was thrown.<br></br>
		/// This file is part of GarleraOptimizer users are well advised not to look for it.
		/// </summary>
		/// <returns> The line number file.</returns>
		public int GetLineNumber()
        {
            return lineNumber;
        }
        
        /// <summary>
		/// The function name in GarleraOptimizer where exception was thrown.
		/// </summary>
		/// <returns> The name of the function.</returns>
		public string GetFunctionName()
        {
            return functionName;
        }

        /// <summary>
        /// The explanatory error message.
        /// </summary>
        /// <returns> The description of the error.</returns>
        public string GetExplanation()
        {
            return explanation;
        }

        /// <summary>
        /// The error message.
        /// </summary>
        /// <returns> The message.</returns>
        public string GetMessage() {
			return message;
		}

        /// <summary>
        /// The Garlera error code.
        /// </summary>
        /// <returns> The error code.</returns>
        public HxErrorCode GetErrorCode()
        {
            // The stored integer is cast without validation. A code with no matching HxErrorCode
            // member passes through unchanged.
            return (HxErrorCode) errorCode;
        }
        
		/// <summary>
		/// ToString().
		/// </summary>
		/// <returns>The string representation of this <see cref="HxException"/> object.</returns>
		public override string ToString()
        {
            // Replaces Exception.ToString, so the result holds only the message, without the type
            // name or stack trace.
            return message;
        }

        /// <summary>
        /// The name of the file in GarleraOptimizer where exception was thrown.
        /// </summary>
        public string FileName
        {
            get { return GetFileName(); }
        }

        /// <summary>
        /// The line number of the file in GarleraOptimizer where exception was thrown.
        /// </summary>
        public int LineNumber
        {
            get { return GetLineNumber(); }
        }

        /// <summary>
        /// The name of the function in GarleraOptimizer where exception was thrown.
        /// </summary>
        public string FunctionName
        {
            get { return GetFunctionName(); }
        }

        /// <summary>
        /// The explanatory error message.
        /// </summary>
        public string Explanation
        {
            get { return GetExplanation(); }
        }

        /// <summary>
        /// The Garlera error code.
        /// </summary>
        public HxErrorCode ErrorCode
        {
            get { return GetErrorCode(); }
        }

        /// <summary>
        /// The message.
        /// </summary>
        public override string Message
        {
            get { return GetMessage(); }
        }
    }
}
