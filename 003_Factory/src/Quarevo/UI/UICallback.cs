/*
 * Delegate taking a view id, a message id and JSONNode data, returning nothing.
 */
using Quarevo.Tools;

namespace Quarevo.UI
{
  public delegate void UICallback(int pViewId, int pMessageId, JSONNode pData);
}
