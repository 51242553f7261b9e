using System;
using System.Windows.Forms;
using System.Threading;

namespace SelsaRen.Package
{
    /// <summary>
    /// Dialog window that is used for showing deployment progress.
    /// </summary>
    internal partial class ProgressDialog : Form
    {
        private ScriptExecutor scriptExecutor;

        private string outputMessage = string.Empty;

        // Flags that shows is progress dialog created and initialized
        private volatile bool isDialogLoaded;

        // Flag that shows is deployment finished
        private volatile bool isFinished;

        // Wait handle
        private ManualResetEvent finishedEvent;
        
        /// <summary>
        /// Constructor
        /// </summary>
        public ProgressDialog()
        {
            // Required for Windows Form Designer support
            InitializeComponent();
        }

        /// <summary>
        /// Gets output massage
        /// </summary>
        public string OutputMessage
        {
            get
            {
                return outputMessage;
            }
        }
        #region Min dialog implementation

        /// <summary>
        /// Called asynchrnous when deployment is finished
        /// </summary>
        /// <param name="ar">IAsyncResult from asynchrnously called method</param>
        private void Finished(IAsyncResult ar)
        {            
            // Recovers the delegate from the async result so that EndInvoke can run and rethrow
            // any exception raised by Execute.
            MethodInvoker methodInvoker = (MethodInvoker)((System.Runtime.Remoting.Messaging.AsyncResult)ar).AsyncDelegate;
            try
            {
                // Clean async call handle
                methodInvoker.EndInvoke(ar);
            }
            catch (Exception ex)
            {
                // An exception from Execute becomes the output message, which makes the dialog
                // close with Abort.
                outputMessage = ex.Message;
            }
            finally            
            {
                // Show progress for finished event
                lock (this)
                {
                    isFinished = true;
                    finishedEvent.Set();

                    // Finish only if dialog is loaded
                    if (isDialogLoaded)
                    {
                        // Invoke blocks this worker thread until FinishedProgress has run on the
                        // UI thread.
                        this.Invoke(new MethodInvoker(FinishedProgress));
                    }

                }
            }
        }

        /// <summary>
        /// Called when deployment is finished
        /// </summary>
        private void FinishedProgress()
        {
            UpdateProgress(this, new ProgressEventArgs(string.Empty, 100));

            btnCancel.Enabled = false;

            // Any error text, whether from the Error event or from an exception, takes priority
            // and gives Abort.
            if (outputMessage != string.Empty) {                
                DialogResult = DialogResult.Abort;
            }
            else
            {
                // Deployment canceled
                if (!isFinished)
                    DialogResult = DialogResult.Cancel;
                // Deployment successfully finished
                else
                    DialogResult = DialogResult.OK;
            }

            Close();
        }
        #endregion

        /// <summary>
        /// Called when cancel button is clicked
        /// </summary>
        /// <param name="sender">Control thats fire event</param>
        /// <param name="e">Event parameter</param>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            Cancel();
        }

        /// <summary>
        /// Only asks the executor to stop. The dialog stays open until Finished reports that
        /// execution has ended.
        /// </summary>
        private void Cancel()
        {
            // Set Wait Cursor
            Cursor.Current = Cursors.WaitCursor;

            //  Cancel deployment
            scriptExecutor.CancelExecution();

            //  Disable cancel button
            btnCancel.Enabled = false;

        }

        /// <summary>
        /// Called when progress dialog is closing
        /// </summary>
        /// <param name="sender">Source of the event</param>
        /// <param name="e">Event parameter</param>
        private void ProgressDialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancel deployment
            if (!IsExecutionFinished())
            {
                // Closing through the title bar or Esc while the script still runs turns into a
                // cancel request, and the close is refused.
                Cancel();

                // Do not close window
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Raised when the deployment progress is updated
        /// </summary>
        /// <param name="sender">Source of the event</param>
        /// <param name="e">Event parameter</param>
        private void Update(object sender, ProgressEventArgs e)
        {
            // Events that arrive before the dialog loads are dropped. Invoke blocks the executor
            // until the UI has applied the update.
            if (isDialogLoaded)
            {
                this.Invoke(new ProgressStatusEventHandler(UpdateProgress), new object[] { sender, e});
            }
        }

        private void Error(object sender, ProgressEventArgs e)
        {
            // Error text is kept even before the dialog loads: a run that ends first still closes
            // the dialog with Abort.
            outputMessage = e.Message;
        }

        /// <summary>
        /// Updates progress gui
        /// </summary>
        /// <param name="sender">Object that fire event</param>
        /// <param name="e">Object with percent done and info about deployed object</param>
        private void UpdateProgress(object sender, ProgressEventArgs e)
        {
            // Is control enabled
            if (!Enabled)
                return;

            // Update info about currentry deployed object
            string message = e.Message;
            if (message != null)
            {
                lblMessage.Text = message;
            }

            // Update progress percent
            if (e.Percent < 100)
            {
                // A percent of 100 or more is not written to the bar, so the final 100 sent by
                // FinishedProgress leaves the bar at its last value.
                pgbMain.Value = e.Percent;                
            }
        }

        /// <summary>
        /// Is execution finished
        /// </summary>
        /// <returns></returns>
        private bool IsExecutionFinished()
        {
            return isFinished;
        }

        /// <summary>
        /// Raised when the progress dialog is loading.
        /// </summary>
        /// <param name="sender">Source of the event</param>
        /// <param name="e">Event parameter</param>
        private void ProgressDialog_Load(object sender, EventArgs e)
        {
            // Mark that dialog is loaded and initialized
            lock (this)
            {
                // If execution ended before the form loaded, FinishedProgress cannot have run yet,
                // so it is queued here to close the form.
                if (IsExecutionFinished())
                {
                    // If deployment is finished close window
                    BeginInvoke(new MethodInvoker(FinishedProgress));
                }                
                else
                {
                    // Mark that dialog is initialized
                    isDialogLoaded = true;
                }
            }

            // Clear controls  
            if (isDialogLoaded)
            {
                lblMessage.Text = string.Empty;
                pgbMain.Value = 0;
                BeginInvoke(new MethodInvoker(Refresh));
            }
        }

        
        
        /// <summary>
        /// Starts Execute on a thread-pool thread and shows the dialog modally until it ends. It
        /// returns false on error or cancel, and OutputMessage then holds the reason.
        /// </summary>
        public bool Run(ScriptExecutor executor) {
            bool successfullyFinished = true;
            scriptExecutor = executor;
            
            // Initialize vars
            isDialogLoaded = false;
            // Reset before starting, so a dialog instance can be run again.
            isFinished = false;
            outputMessage = string.Empty;

            // Initialize controls
            btnCancel.Enabled = true;

            // Create wait handle
            finishedEvent = new ManualResetEvent(false);

            // Subscribe to events
            scriptExecutor.Status += new ProgressStatusEventHandler(Update);
            scriptExecutor.Error += new ProgressStatusEventHandler(Error);

            // Start asynchonous deployment
            MethodInvoker methodInvoker = new MethodInvoker(scriptExecutor.Execute);
            AsyncCallback finishedCallback = new AsyncCallback(Finished);
            // From here on Finished may run on another thread at any time, even before ShowDialog
            // is called.
            methodInvoker.BeginInvoke(finishedCallback, null);

            // Show dialog if execution is not finished
            if (!IsExecutionFinished())
            {
                // Show progress dialog
                DialogResult dr = ShowDialog();

                // Abort keeps the error text that was already set by Error or by Finished.
                if (dr == DialogResult.Abort)
                {
                    successfullyFinished = false;
                }
                else if (dr == DialogResult.Cancel)
                {
                    successfullyFinished = false;
                    outputMessage = "Process cancelled by user.";
                }
                else
                {
                    outputMessage = "Package executed successfully.";
                }
            }
            // Execution ended before the dialog could be shown: its error text decides.
            else if (outputMessage != string.Empty)
            {
                successfullyFinished = false;
            }
            else
            {
                outputMessage = "Package executed successfully.";
            }
            
            // Unsubscribe from events
            scriptExecutor.Status -= new ProgressStatusEventHandler(Update);
            scriptExecutor.Error -= new ProgressStatusEventHandler(Error);

            return successfullyFinished;
            
        }
    }


    /// <summary>
    /// Class to keep ProgressStatus EventArgs information
    /// </summary>
    internal class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs(string message, int percent)
        {
            this.message = message;
            this.percent = percent;
        }

        public string Message
        {
            get
            {
                return message;
            }
        }

        public int Percent
        {
            get
            {
                return percent;
            }
        }

        private int percent;
        private string message;                
    }
}
