using System;
using System.Windows.Forms;
using SVRemotable;
using System.Xml.Schema;

namespace WFDesigner
{
  /// <summary>
  /// Configuration for Infopath Generator
  /// </summary>
  [Serializable]
  public class InfoPathGeneratorConfig
  {
    /// <summary>
    /// xsn file name being worked with
    /// </summary>
    private string xsnFileName;
    /// <summary>
    /// root of the InfoPathElement structure
    /// </summary>
    private IInfoPathElement root;

    /// <summary>
    /// Holds the target XSN path and the root of the element tree that every visitor pass in
    /// InfoPathGenerator walks.
    /// </summary>
    public InfoPathGeneratorConfig( string theXsnFileName, IInfoPathElement theRoot )
    {
      this.xsnFileName = theXsnFileName;
      this.root = theRoot;
    }
    public string XsnFileName
    {
      get { return this.xsnFileName; }
    }
    public IInfoPathElement Root
    {
      get { return this.root; }
    }
  }
}
