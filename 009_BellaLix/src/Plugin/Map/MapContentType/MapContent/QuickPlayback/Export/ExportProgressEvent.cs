using System;

namespace BellaLix.Plugin.Map.MapContentType.MapContent.QuickPlayback.Export
{
    /// <summary>
    /// Carries one export progress report. Every value is settable, so a handler can change what
    /// later handlers of the same event instance see.
    /// </summary>
    public class ExportProgressEvent : EventArgs
    {
        private string _errorMessage;

        private bool _hasErrorCode;

        private int _progress;

        private string _message;

        private object _referenceObject;

        /// <summary>
        /// Gets or sets the reference object.
        /// </summary>
        /// <value>The reference object.</value>
        public object ReferenceObject
        {
            // Passed through untouched; this class never reads it.
            get { return this._referenceObject; }
            set { this._referenceObject = value; }
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="ExportProgressEvent"/> class.
        /// </summary>
        /// <param name="progress">The progress.</param>
        /// <param name="hasErrorCode">if set to <c>true</c> [has error code].</param>
        /// <param name="errorMessage">The error message.</param>
        /// <param name="message">The message.</param>
        /// <param name="referenceObject">Reference object</param>
        public ExportProgressEvent(int progress, bool hasErrorCode, string errorMessage, string message, object referenceObject)
        {
            // Values are stored as given. Progress is not range-checked, and null messages are
            // kept.
            this._progress = progress;
            this._hasErrorCode = hasErrorCode;
            this._errorMessage = errorMessage;
            this._message = message;
            this._referenceObject = referenceObject;
        }

        /// <summary>
        /// Gets or sets the progress.
        /// </summary>
        /// <value>
        /// The progress.
        /// </value>
        public int Progress
        {
            get { return this._progress; }
            set { this._progress = value; }
        }

        /// <summary>
        /// Gets or sets the error message.
        /// </summary>
        /// <value>
        /// The error message.
        /// </value>
        public string ErrorMessage
        {
            get { return this._errorMessage; }
            set { this._errorMessage = value; }
        }

        /// <summary>
        /// Gets or sets the error code.
        /// </summary>
        /// <value>
        /// The error code.
        /// </value>
        public bool ErrorCode
        {
            // Holds the boolean error flag given to the constructor, not a numeric code.
            get { return this._hasErrorCode; }
            set { this._hasErrorCode = value; }
        }

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>Message.</value>
        public string Message
        {
            get { return this._message; }
            set { this._message = value; }
        }

    }
}
