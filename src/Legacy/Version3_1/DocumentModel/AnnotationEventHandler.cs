/*
 * Delegate signature for annotation event handlers: a sender and AnnotationEventArgs.
 */
namespace Quaratia.Legacy.Version3_1.DocumentModel
{
	internal delegate void AnnotationEventHandler(object sender, AnnotationEventArgs e);
}
