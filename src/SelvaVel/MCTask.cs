/*
 * Holds one static cancellation source and token shared by all background computations, together
 * with WinForms helpers for waiting on or stopping a running Task. resetCtsAndToken must run
 * before a new computation so the reason and source start fresh. callCtsCancel records the first
 * reason and message, then cancels. Workers poll throwIfCancellationRequested, which raises
 * OperationCanceledException for a user cancel and a plain Exception with the stored message
 * otherwise.
 */
using System;
using System.Windows.Forms;
using System.Threading.Tasks;

namespace SelvaVel
{
    public static class MCTask
    {
        public enum MCCancelWaitErrorMsg { NO_MSG, TIMING_ERROR_MSG }
        /// <summary>
        /// Longest wait, in milliseconds, that waitForTask with an error-message mode allows a
        /// running task.
        /// </summary>
        private const int Const_CancellationWaitTimeout_ms = 3500;
        public enum MCCancellationReason { UNDEF = 0, CANCELLED_BY_USER, EXCEPTION, }

        /// <summary>
        /// Both are replaced on every reset; a worker that copied the old token still watches the
        /// old source.
        /// </summary>
        public static System.Threading.CancellationTokenSource cts;
        public static System.Threading.CancellationToken cancellationToken;

        /// <summary>
        /// Marked volatile because worker threads read these while another thread sets them.
        /// </summary>
        private static volatile MCCancellationReason mcReason;
        private static volatile string mcMsgStr;

        /// <summary>
        /// Clearing the reason first lets the next callCtsCancel take effect again. The old source
        /// is disposed before the new one and its token replace it.
        /// </summary>
        public static void resetCtsAndToken()
        {
            mcReason = MCCancellationReason.UNDEF;
            mcMsgStr = String.Empty;

            cts?.Dispose();
            cts = new System.Threading.CancellationTokenSource();
            cancellationToken = cts.Token;
        }
        public static void callCtsCancel(MCCancellationReason reason, string msg)
        {
            if (mcReason != MCCancellationReason.UNDEF)
                return;      // first who called CancellationTokenSource will set reason for cancellation!

            mcReason = reason;
            mcMsgStr = msg;
            cts?.Cancel();
        }
        public static bool isOperationCanceledException(Exception exc)
        {
            return exc is System.OperationCanceledException;
        }
        /// <summary>
        /// Turns the recorded reason into the matching exception. A cancel without a recorded
        /// reason raises a generic exception that shows the reason and message.
        /// </summary>
        public static void throwIfCancellationRequested()
        {
            if (cancellationToken.IsCancellationRequested)
            {
                if (mcReason == MCCancellationReason.CANCELLED_BY_USER)
                    /* throws System.OperationCanceledException with Message(from .NET CLR) */
                    cancellationToken.ThrowIfCancellationRequested();
                else if (mcReason == MCCancellationReason.EXCEPTION)
                    throw new Exception(mcMsgStr);
                else
                    throw new Exception("Unexpected Task Cancellation!" + "\r\n" + "\r\n" + "Reason \t[" + mcReason.ToString() + "]" + "\r\n" + "Str. \t[" + mcMsgStr + "]");
            }
        }
        public static void waitAll(Task[] actionWorker_Tasks)
        {
            Task.WaitAll(actionWorker_Tasks);
        }
        /// <summary>
        /// A null task returns at once; otherwise this blocks with no time limit.
        /// </summary>
        public static void waitForever(Task actionWorker_Task)
        {
            actionWorker_Task?.Wait();
        }
        /// <summary>
        /// Returns null for a null task, or otherwise whether the task finished within timeout_ms.
        /// </summary>
        public static bool? waitForTask(Task actionWorker_Task, int timeout_ms)
        {
            return actionWorker_Task?.Wait(timeout_ms); 
        }
        /// <summary>
        /// Waits only while the task is Running; any other status returns true at once. With NO_MSG
        /// a timeout is not reported and true is returned.
        /// </summary>
        public static bool waitForTask(Task actionWorker_Task, MCCancelWaitErrorMsg mcErrorMsg)
        {
            bool superNoErr = true;
            if (actionWorker_Task?.Status == TaskStatus.Running)
                superNoErr = actionWorker_Task.Wait(Const_CancellationWaitTimeout_ms);

            if (!superNoErr && mcErrorMsg != MCCancelWaitErrorMsg.NO_MSG)
            {
                string errMsgStr = string.Empty;
                switch (mcErrorMsg)
                {
                    case MCCancelWaitErrorMsg.NO_MSG:
                        errMsgStr = "Die Berechnung dauert auch nach einer Wartezeit noch an!" + "\r\n" + "\r\n" +
                                    "Die Rückgabe-Daten können nicht ausgewertet werden!";
                        break;
                    case MCCancelWaitErrorMsg.TIMING_ERROR_MSG:
                        errMsgStr = "Synchronisierungsfehler bei der Daten-Übergabe am Ende der Berechnung! Die Berechnung dauert auch nach einer Wartezeit noch an!" + "\r\n" + "\r\n" +
                                    "Die Rückgabe-Daten können nicht ausgewertet werden!";
                        break;
                    default:
                        errMsgStr = "Die Berechnung dauert auch nach einer Wartezeit noch an!" + "\r\n" + "\r\n" + "Unknown case [" + mcErrorMsg.ToString() + "] for errorMessage!";
                        break;
                }
                // The button pressed is not read; after the dialog the method always returns
                // false.
                MessageBox.Show(errMsgStr, "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns true whenever the task was running, whatever the answer, and false otherwise. An
        /// empty questionStr uses the default question text.
        /// </summary>
        public static bool questionForCancellation(Task actionWorker_Task, string questionStr)
        {
            if (actionWorker_Task?.Status == TaskStatus.Running)
            {
                DialogResult rc;

                rc = MessageBox.Show(questionStr.Length > 0 ? questionStr :
                                "Angewählter Vorgang nicht möglich! Berechnung dauert noch an!" + "\r\n" + "\r\n" + "Soll die Berechnung abgebrochen werden?",
                                "Hinweis", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                // Cancels only on Yes, and only if the task is still running after the user has
                // answered.
                if (rc == DialogResult.Yes)
                    if (actionWorker_Task?.Status == TaskStatus.Running)  // nochmal frage ob das Ende nicht schon eingetreten ist, während der Benutzer antwortete
                        callCtsCancel(MCCancellationReason.CANCELLED_BY_USER, string.Empty);

                return true;
            }
            return false;
        }
    }

}
