using System.Collections;
using System.Xml;
using System.IO;
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Text;
using SVRemotable;
using System.Xml.Schema;
using Talberen.Composer;
using Talberen.WSDLParsingEngine;

namespace WFDesigner
{
  /// <summary>
  /// Generates an InfoPath file from the (serializable) config information
  /// </summary>
  public class InfoPathGenerator
  {
    /// <summary>
    /// Configuration for the generator
    /// </summary>
    private InfoPathGeneratorConfig config;
    /// <summary>
    /// The visitor context
    /// </summary>
    private InfoPathElementVisitorContext context = new InfoPathElementVisitorContext();
    /// <summary>
    /// The data for the date string in the "yyyy-mm-dd Thh-mm-ss".
    /// </summary>
    private string nowHyphenString;
    /// <summary>
    /// The data for the date string in the "yyyy-mm-dd Thh:mm:ss".
    /// </summary>
    private string nowColonString;
    /// <summary>
    /// The data for the myNamespace in the schema/template: http://schemas.microsoft.com/office/infopath/2003/myXSD/
    /// e.g. http://schemas.microsoft.com/office/infopath/2003/myXSD/2005-04-15T12:34:24
    /// </summary>
    private string myNamespace;
    /// <summary>
    /// expansion directory for options file
    /// </summary>
    private string optionsDirectory;
    /// <summary>
    /// expansion directory for the .xsn
    /// </summary>
    private string expansionDirectory;
    /// <summary>
    /// A source for form fields
    /// </summary>
    private IFormFieldSource formFieldSource;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="theConfig">the configuration</param>
    public InfoPathGenerator( InfoPathGeneratorConfig theConfig, IFormFieldSource theFormFieldSource, bool theUseExisting )
    {
      // The same context object is passed to every visitor pass in Generate. ReuseElements
      // therefore applies to the name-adjustment, schema, sample and template passes alike.
      this.config = theConfig;
      this.formFieldSource = theFormFieldSource;
      this.context.ReuseElements = theUseExisting;
    }

    /// <summary>
    /// Validates the groups for generate
    /// </summary>
    /// <param name="theGroups"></param>
    /// <returns></returns>
    private bool ValidateGroups( ArrayList theGroups )
    {
      return true;
    }

    /// <summary>
    /// process the manifest.xsf if its a new xsn, and replace the {Colon-Date},{Hyphen-Date},{Path}
    /// </summary>
    private void ProcessManifest( string theExpansionDirectory, bool isNew )
    {
      // Only a freshly copied manifest carries the placeholders. An extracted manifest, or one in
      // solution mode, is left as it is.
      if ( isNew )
      {
        string filename = Path.Combine( theExpansionDirectory, "manifest.xsf" );
        string a = System.IO.File.ReadAllText( filename );
        a = a.Replace( "{Colon-Date}", this.nowColonString );
        a = a.Replace( "{Hyphen-Date}", this.nowHyphenString );
        // file name that we want to write to - lets hope its not a drive letter!
        a = a.Replace( "{Path}", this.config.XsnFileName );
        System.IO.File.WriteAllText( filename, a );
      }
    }

    /// <summary>
    /// Gets the schema.
    /// </summary>
    /// <param name="theExpansionDirectory"></param>
    /// <returns></returns>
    private XmlDocument GetSchema( string theExpansionDirectory )
    {
      XmlDocument aDocument = new System.Xml.XmlDocument();

      // modify the schema, replacing the {Colon-Date} and {Hyphen-Date}...
      string filename = Path.Combine( theExpansionDirectory, "myschema.xsd" );
      string a = System.IO.File.ReadAllText( filename );
      // The file is rewritten only while placeholders remain, so files taken from an existing form
      // keep their dates. Generate calls this once before the name-adjustment pass, so the later
      // call from ProcessSchema finds the placeholders already replaced.
      if ( a.IndexOf( "{Colon-Date}" ) != -1 )
      {
        a = a.Replace( "{Colon-Date}", nowColonString );
        a = a.Replace( "{Hyphen-Date}", nowHyphenString );
        System.IO.File.WriteAllText( filename, a );
      }
      // The document is loaded from the replaced text rather than from disk, so it matches what
      // was just written.
      aDocument.LoadXml( a );
      return aDocument;
    }

    /// <summary>
    /// Processes the schema.
    /// </summary>
    private void ProcessSchema( string theExpansionDirectory, bool isNew )
    {
      System.Xml.XmlDocument aDocument = GetSchema( theExpansionDirectory );

      // visit through the config root
      IInfoPathElementVisitor aSchemaVisitor = new InfoPathElementVisitorSchemaImpl( aDocument );
      // The visitor edits aDocument in place; nothing reaches the file until the save below.
      this.config.Root.Visit( this.context, aSchemaVisitor );

      // save the schema back off
      string filename = Path.Combine( theExpansionDirectory, "myschema.xsd" );
      System.IO.File.WriteAllText( filename, WFUtility.GetString( aDocument, true ) );
    }

    /// <summary>
    /// Gets the sample.
    /// </summary>
    /// <param name="theExpansionDirectory">The expansion directory.</param>
    /// <returns></returns>
    private XmlDocument GetSample( string theExpansionDirectory )
    {
      XmlDocument aDocument = new System.Xml.XmlDocument();

      // modify the sample, replacing the {Colon-Date} and {Hyphen-Date}...
      string filename = Path.Combine( theExpansionDirectory, "sampledata.xml" );
      string a = System.IO.File.ReadAllText( filename );
      // Same rule as GetSchema: replace and rewrite only while placeholders remain.
      if ( a.IndexOf( "{Colon-Date}" ) != -1 )
      {
        a = a.Replace( "{Colon-Date}", nowColonString );
        a = a.Replace( "{Hyphen-Date}", nowHyphenString );
        System.IO.File.WriteAllText( filename, a );
      }
      aDocument.LoadXml( a );
      return aDocument;
    }

    /// <summary>
    /// Processes the sample.
    /// </summary>
    private void ProcessSample( string theExpansionDirectory, bool isNew )
    {
      System.Xml.XmlDocument aDocument = GetSample( theExpansionDirectory );
      // visit through the config root
      IInfoPathElementVisitor aSampleVisitor = new InfoPathElementVisitorSampleImpl( aDocument, this.myNamespace );
      // The sample visitor needs myNamespace. Generate must set it before this call, from the
      // timestamp for a new form or from the manifest otherwise.
      this.config.Root.Visit( this.context, aSampleVisitor );

      // save the sample back off
      string filename = Path.Combine( theExpansionDirectory, "sampledata.xml" );
      System.IO.File.WriteAllText( filename, WFUtility.GetString( aDocument, true ) );
    }
    /// <summary>
    /// Processes the template.
    /// </summary>
    private void ProcessTemplate( string theExpansionDirectory, bool isNew )
    {
      // modify the template, replacing the {Colon-Date} and {Hyphen-Date}...
      string filename = Path.Combine( theExpansionDirectory, "template.xml" );
      // Placeholders are replaced on disk before Load, because the document is read from the file
      // and not from the string.
      if ( isNew )
      {
        string a = System.IO.File.ReadAllText( filename );
        a = a.Replace( "{Colon-Date}", nowColonString );
        a = a.Replace( "{Hyphen-Date}", nowHyphenString );
        System.IO.File.WriteAllText( filename, a );
      }
      System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
      doc.Load( filename );

      // visit through the config root
      IInfoPathElementVisitor aTemplateVisitor = new InfoPathElementVisitorTemplateImpl( doc, this.myNamespace );
      this.config.Root.Visit( this.context, aTemplateVisitor );

      // save the template back off
      System.IO.File.WriteAllText( filename, WFUtility.GetString( doc, true ) );
    }
    /// <summary>
    /// Processes the view.
    /// </summary>
    private void ProcessView( string theExpansionDirectory, bool isNew )
    {
      // modify the view, replacing the {Colon-Date} and {Hyphen-Date}...
      if ( isNew )
      {
        // The view receives only the date placeholders; no visitor pass touches it.
        string filename = Path.Combine( theExpansionDirectory, "view1.xsl" );
        string a = System.IO.File.ReadAllText( filename );
        a = a.Replace( "{Colon-Date}", nowColonString );
        a = a.Replace( "{Hyphen-Date}", nowHyphenString );
        System.IO.File.WriteAllText( filename, a );
      }
    }

    /// <summary>
    /// copies the fresh form to the expansion directory
    /// </summary>
    /// <param name="theExpansionDirectory">the expansion directory to work within</param>
    /// <param name="theFilename">the filename to copy in the resource directory to the expansion directory</param>
    private void CopyResourceFile( string theExpansionDirectory, string theFilename )
    {
      // File.Copy without overwrite throws if the target exists. The expansion directory is
      // freshly created under a new GUID, so each file lands there once. The source is the
      // "resource" folder under the application base directory.
      File.Copy( // source
                 Path.Combine( Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "resource" ), theFilename ),
                 // target
                 Path.Combine( theExpansionDirectory, theFilename )
                );
    }

    /// <summary>
    /// Generates the .xsn
    /// </summary>
    /// <returns>true iff generation succeeds</returns>
    public bool Generate(string pstrFormsDirectory, bool blnIsSolutionMode)
    {
      bool success = false;
      // Two separate GUID-named temporary directories are used. The options directory holds the
      // DDF file and the cabinet MAKECAB writes; the expansion directory holds the unpacked form
      // files.
      this.optionsDirectory = System.IO.Path.Combine( System.IO.Path.GetTempPath(), Guid.NewGuid().ToString() );
      string localOptionsDirectory = this.optionsDirectory;
      this.expansionDirectory = System.IO.Path.Combine( System.IO.Path.GetTempPath(), Guid.NewGuid().ToString() );
      string localExpansionDirectory = this.expansionDirectory;

      try
      {
        System.IO.Directory.CreateDirectory( localOptionsDirectory );
        System.IO.Directory.CreateDirectory( localExpansionDirectory );

        // work out whether we're new or existing
        bool isNew = !System.IO.File.Exists( config.XsnFileName );

        // Solution mode never takes the new-form path, even when the XSN is absent, so the date
        // strings stay unset there.
        if ( isNew && !blnIsSolutionMode)
        {
          // get the unique timestamps for the file...
          // so like e.g.
          // yyyy-MM-ddThh-mm-ss
          // and
          // yyyy-MM-ddThh:mm:ss
          DateTime theUTCNow = System.DateTime.UtcNow;

          #region "YYYY-MM-dd constructed date string"

          // Both strings come from the same UtcNow value, so they differ only in their separators.
          // Example: 5 Apr 2005 12:04:09 UTC gives "2005-04-05T12-04-09" here and
          // "2005-04-05T12:04:09" below. Each part under 10 gets a leading zero; the year is
          // written as is.
          System.IO.StringWriter aDateBuilder = new System.IO.StringWriter();
          aDateBuilder.Write( theUTCNow.Year );
          aDateBuilder.Write( "-" );
          if ( theUTCNow.Month < 10 )
          {
            aDateBuilder.Write( "0" );
          }
          aDateBuilder.Write( theUTCNow.Month );
          aDateBuilder.Write( "-" );
          if ( theUTCNow.Day < 10 )
          {
            aDateBuilder.Write( "0" );
          }
          aDateBuilder.Write( theUTCNow.Day );
          aDateBuilder.Write( "T" );
          if ( theUTCNow.Hour < 10 )
          {
            aDateBuilder.Write( "0" );
          }
          aDateBuilder.Write( theUTCNow.Hour );
          aDateBuilder.Write( "-" );
          if ( theUTCNow.Minute < 10 )
          {
            aDateBuilder.Write( "0" );
          }
          aDateBuilder.Write( theUTCNow.Minute );
          aDateBuilder.Write( "-" );
          if ( theUTCNow.Second < 10 )
          {
            aDateBuilder.Write( "0" );
          }
          aDateBuilder.Write( theUTCNow.Second );

          aDateBuilder.Close();
          this.nowHyphenString = aDateBuilder.ToString();


          aDateBuilder = new System.IO.StringWriter();
          aDateBuilder.Write( theUTCNow.Year );
          aDateBuilder.Write( "-" );
          if ( theUTCNow.Month < 10 )
          {
            aDateBuilder.Write( "0" );
          }
          aDateBuilder.Write( theUTCNow.Month );
          aDateBuilder.Write( "-" );
          if ( theUTCNow.Day < 10 )
          {
            aDateBuilder.Write( "0" );
          }
          aDateBuilder.Write( theUTCNow.Day );
          aDateBuilder.Write( "T" );
          if ( theUTCNow.Hour < 10 )
          {
            aDateBuilder.Write( "0" );
          }
          aDateBuilder.Write( theUTCNow.Hour );
          aDateBuilder.Write( ":" );
          if ( theUTCNow.Minute < 10 )
          {
            aDateBuilder.Write( "0" );
          }
          aDateBuilder.Write( theUTCNow.Minute );
          aDateBuilder.Write( ":" );
          if ( theUTCNow.Second < 10 )
          {
            aDateBuilder.Write( "0" );
          }
          aDateBuilder.Write( theUTCNow.Second );

          aDateBuilder.Close();
          this.nowColonString = aDateBuilder.ToString();

          // work out our myNamespace for this file...
          this.myNamespace = "http://schemas.microsoft.com/office/infopath/2003/myXSD/"
                      + this.nowColonString;

          #endregion

          // copy form template into the expansion directory
          CopyResourceFile( localExpansionDirectory, "manifest.xsf" );
          CopyResourceFile( localExpansionDirectory, "myschema.xsd" );
          CopyResourceFile( localExpansionDirectory, "sampledata.xml" );
          CopyResourceFile( localExpansionDirectory, "template.xml" );
          CopyResourceFile( localExpansionDirectory, "view1.xsl" );
        }
        else
        {
          if (!blnIsSolutionMode)
          {
            // Unpacks the existing XSN into the temporary expansion directory.
            InfoPathHelper helper = new InfoPathHelper(config.XsnFileName, localExpansionDirectory);
            helper.extract();
          }
          else
          {
            // Solution mode treats the form as existing and works directly in pstrFormsDirectory,
            // so the files there are rewritten in place.
            isNew= false;
            localExpansionDirectory = pstrFormsDirectory;
          }

          // fetch my namespace from manifest
          XmlDocument manifestXmlDocument = new XmlDocument();
          manifestXmlDocument.Load( Path.Combine( localExpansionDirectory, "manifest.xsf" ) );
          // Only the root element's xmlns:my attribute is read. If it is absent, myNamespace keeps
          // its previous value.
          foreach ( XmlAttribute a in manifestXmlDocument.DocumentElement.Attributes )
          {
            if ( a.Name == "xmlns:my" )
            {
              this.myNamespace = a.Value;
              break;
            }
          }
        }

        // The name-adjustment pass reads the schema and sample as they stand before the schema,
        // sample and template passes rewrite them, so it has to run first.
        XmlDocument altSchema = GetSchema( localExpansionDirectory );
        XmlDocument altSample = GetSample( localExpansionDirectory );
        // visit through the config root
        IInfoPathElementVisitor aNameAdjuster = new InfoPathElementVisitorNameAdjustmentImpl( altSchema, altSample, this.myNamespace );
        this.config.Root.Visit( this.context, aNameAdjuster );

        // process manifest
        ProcessManifest( localExpansionDirectory, isNew );

        // process schema - modify the schema, and save back off
        ProcessSchema( localExpansionDirectory, isNew );

        // process sample - modify the sample, and save back off
        ProcessSample( localExpansionDirectory, isNew );

        // process template - modify the template, and save back off
        ProcessTemplate( localExpansionDirectory, isNew );

        // In solution mode the view is left untouched and nothing is packed; the edited files stay
        // in pstrFormsDirectory.
        if (!blnIsSolutionMode)
        {
          // process view - modify the view, and save back off
          ProcessView( localExpansionDirectory, isNew );

          // - create the DDF file
          string ddfName = WFUtility.MakeDDFFile( localOptionsDirectory, localExpansionDirectory, Path.GetFileName( this.config.XsnFileName ) );

          // - run MAKECAB
          Process aProcess = new Process();
          // MAKECAB runs in the options directory so its output lands there. Its exit code is not
          // read; the check for the output file below decides what happens next.
          aProcess.StartInfo = new ProcessStartInfo( WFUtility.GetCabTool( "MAKECAB.EXE" ), "/F \"" + ddfName + "\"" );
          aProcess.StartInfo.CreateNoWindow = true;
          aProcess.StartInfo.UseShellExecute = false;
          aProcess.StartInfo.WorkingDirectory = localOptionsDirectory;
          aProcess.Start();
          // WaitForExit blocks the calling thread until MAKECAB finishes.
          aProcess.WaitForExit();

          // - replace the file into the path
          try
          {
            // File.Move throws if the destination exists, so the old XSN is deleted first.
            if ( File.Exists( this.config.XsnFileName ) && File.Exists( Path.Combine( localOptionsDirectory, Path.GetFileName( this.config.XsnFileName ) ) ) )
            {
              File.Delete( this.config.XsnFileName );
            }
          }
          catch ( Exception exc )
          {
            MessageBox.Show( "Error writing to file '" + this.config.XsnFileName + "'\n\n" + exc.Message,
                                    "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning );

            // Returns false; the finally block still removes both temporary directories.
            return success;

          }
          string outputFileName = Path.Combine( localOptionsDirectory, Path.GetFileName( this.config.XsnFileName ) );
          if ( File.Exists( outputFileName ) )
          {
            File.Move( outputFileName, this.config.XsnFileName );
          }
          else
          {
            string aMessage = "Unable to generate: '" + outputFileName + "'.\n" +
                              "The command: " +
                              "MAKECAB.EXE /F '" + ddfName + "'" +
                              " failed.";
            MessageBox.Show( aMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning );
            return success;
          }
        }
        else
        {
          localExpansionDirectory = expansionDirectory;
        }

        success = true;

      }
      catch ( Exception exc )
      {
        // Any failure is shown to the user, and Generate returns false.
        MessageBox.Show( exc.Message, "Info" );
      }
      finally
      {
        // clean up the temporary directories
        if ( System.IO.Directory.Exists( localOptionsDirectory ) )
        {
          System.IO.Directory.Delete( localOptionsDirectory, true );
        }
        // Cleanup uses the field rather than the local. The forms directory that solution mode
        // points the local at is therefore never deleted.
        if ( System.IO.Directory.Exists( this.expansionDirectory ) )
        {
          Directory.Delete( this.expansionDirectory, true );
        }
      }
      return success;
    }
  }
}
