/*
 * couldBuild checks an XML element name; build turns that element into an MbVR3DNode.
 */
using System.Xml;

namespace Quarevo.Tracking.VR
{
  public interface MbIVRNodeBuilder
  {
    bool couldBuild(string pXMLElementName);
    MbVR3DNode build(XmlElement pElement, MbVRSettings pSettings);
  }
}
