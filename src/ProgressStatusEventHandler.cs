/*
 * Declares the callback type for progress and error events.
 */
namespace SelsaRen.Package
{
	#region Event type declaration
	internal delegate void ProgressStatusEventHandler (object sender, ProgressEventArgs e);
	#endregion
}
