/*
 * Gives a UI message enum's int value, used as the message ID.
 */
namespace Factory.UI
{
	public static class WFUIMessagesExtensions
	{
		public static int Val(this WFUIMessages pThis)
		{
			return (int)pThis;
		}
	}
}
