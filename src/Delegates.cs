/*
 * Delegate shapes for node-level notifications and argument-free notifications.
 */
namespace DiskGarden
{
	public delegate void NodeEventHandler(Node node);
	public delegate void BasicEventHandler();
}
