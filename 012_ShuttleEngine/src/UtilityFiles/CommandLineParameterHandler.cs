using System;
using System.Collections.Generic;
using System.Collections;
using ShuttleEngine.CommandManager;

namespace ShuttleEngine.UtilityFiles
{
  /// <summary>
  /// This class provides utilities for parsing and executing the command
  /// line parameters passed by the Windows shell for Talberen.exe.
  /// </summary>
  public static class CommandLineParameterHandler
  {
    /// <summary>
    /// The Log4Net log to use for logging.
    /// </summary>
    private static readonly log4net.ILog objLog =
                        log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

    /// <summary>
    /// Set as a side effect of PopulateCommandLineParameter and stays None until that runs. Run is
    /// the fallback for anything that is not an -O or -E call.
    /// </summary>
    private static ActionOnFile _pCommandCall_Action = ActionOnFile.None;

    /// <summary>
    /// Indicates whether the parameter is executing the script from Scheduler.
    /// </summary>
    private static bool blnScheduledRun;

    /// <summary>
    /// Indicates whether the execution is coming from embedded macro
    /// </summary>
    private static bool blnIsEmbedded;

    /// <summary>
    /// Indicates whether the embedded file is the first one or not.
    /// </summary>
    private static bool blnIsFirstEmbeddedFile = false;

    /// <summary>
    /// Private storage for the copy of the command line parameters.
    /// </summary>
    private static string[] _commandParameters;

    /// <summary>
    /// The action requested by the command line. The parser shown here only sets Open and Run; the
    /// other values are assigned elsewhere through CommandCall_Action.
    /// </summary>
    public enum ActionOnFile
    {
      None,
      Open,
      OpenEmbeddedScript,
      Run,
      RunLater
    };
    public static ActionOnFile CommandCall_Action
    {
      get { return _pCommandCall_Action; }
      set { _pCommandCall_Action = value; }
    }

    /// <summary>
    /// Gets whether the command was called by the system scheduler.
    /// </summary>
    public static bool BlnScheduledRun
    {
      get { return blnScheduledRun; }
      set { blnScheduledRun = value; }
    }

    /// <summary>
    /// Gets whether the current call is running for an embedded file
    /// </summary>
    public static bool BlnIsEmbedded
    {
      get { return blnIsEmbedded; }
      set { blnIsEmbedded = value; }
    }

    /// <summary>
    /// Static state shared by the whole process. Nothing in this class resets it between calls.
    /// </summary>
    public static bool BlnIsFirstEmbeddedFile
    {
      get { return blnIsFirstEmbeddedFile; }
      set { blnIsFirstEmbeddedFile = value; }
    }
    /// <summary>
    /// Gets the command-line parameters for the call.
    /// </summary>
    public static string[] CommandParameters
    {
      get { return _commandParameters; }
      set { _commandParameters = value; }
    }

    /// <summary>
    /// Parses the command line parameter passed into a string[] array
    /// Parameters
    /// </summary>
    /// <param name="strCommandline"></param>
    /// <returns>string[]</returns>
    public static string[] PopulateCommandLineParameter(string strCommandline)
    {
      objLog.Debug("Populating Command Line Parameters");

      string[] arrstrCommand = null;

      if (strCommandline.StartsWith("\u0022", StringComparison.Ordinal))
      {
        strCommandline = strCommandline.Remove(0, 1);
      }
      if (strCommandline.EndsWith("\u0022", StringComparison.Ordinal))
      {
        strCommandline = strCommandline.Remove(strCommandline.Length - 1, 1);
      }

      // For Scheduler handling commands for Saving the shuttle file
      if (strCommandline.ToUpperInvariant().StartsWith("-O"))
      {
        objLog.Debug("Added -o parameters for opening .TxR by double clicking");
        // Everything after the two-character switch, trimmed, is taken as the single file path.
        arrstrCommand = new string[] { strCommandline.Substring(2).Trim() };
        _pCommandCall_Action = ActionOnFile.Open;
      }
      else if (strCommandline.ToUpperInvariant().StartsWith("-E")) //-ebd
      {
        objLog.Debug("Added -E parameters for opening .TxR from Excel Addin");
        // The second element is the tail of the line from the "#_ECDT_#" marker onward. If the
        // marker is missing, IndexOf returns -1 and Substring throws, so -E calls must carry it.
        arrstrCommand = new string[] { strCommandline.Substring(2).Trim(), strCommandline.Substring(strCommandline.IndexOf("#_ECDT_#")) };
        _pCommandCall_Action = ActionOnFile.Open;

        //Strip the excess ending comma
        int intCommaIndex = arrstrCommand[0].LastIndexOf(",");
        if (intCommaIndex >= 0)
        {
          arrstrCommand[0] = arrstrCommand[0].Substring(0, intCommaIndex).Trim();
        }
      }

      // For Regular parameters
      else
      {
        // Any line that does not start with -O or -E is treated as a run request. This includes
        // lines whose first character is a quote.
        _pCommandCall_Action = ActionOnFile.Run;

        objLog.Debug("Parsing command line into ShuttleScript,Command Array");
        // For an empty command line the array stays null, and CommandParameters is set to null.
        if (strCommandline.Length > 0)
        {
          strCommandline = ParseCommandLineParameter(strCommandline);

          arrstrCommand = strCommandline.Split(',');
          for (short i = 0; i < arrstrCommand.Length; i++)
          {
            if (arrstrCommand[i].Contains('\u0080'.ToString()))
            {
              // Restores the commas that ParseCommandLineParameter masked, so values reach the
              // commands unchanged.
              arrstrCommand[i] = arrstrCommand[i].Replace('\u0080', ',');
            }
            // The leading space is expected because Split keeps the blank that follows a comma.
            // StartsWith lets extra text follow -SCH, but -EBD below must match exactly.
            if (arrstrCommand[i].StartsWith(" -SCH", StringComparison.InvariantCultureIgnoreCase) == true)
            {
              // These flags are only ever set to true here. A later call without the switch does
              // not clear them.
              blnScheduledRun = true;
            }
            if (arrstrCommand[i].Equals(" -EBD", StringComparison.InvariantCultureIgnoreCase) == true)
            {
              blnIsEmbedded = true;
            }
          }
        }
      }

      objLog.Debug("Populating Command Line Parameters : Success");

      _commandParameters = arrstrCommand;
      return arrstrCommand;
    }

    /// <summary>
    /// During the parsing of the command line, some steps are to be done to ignore the "," 
    /// within the command like #AE etc.. so extracting the  ", valid one" 
    /// all the  ",","invalid"  into '\u0080' .  
    /// If we pass command with "," we will have thrown error. 
    /// In order to over come this, we are validating the command...
    /// </summary>
    /// <param name="pstrCommandline">Command Line from the Parineter name</param>
    /// <returns>string</returns>
    public static string ParseCommandLineParameter(string pstrCommandline)
    {
      objLog.Debug("Parsing Command Line Parameters");

      // The known-command list is rebuilt on every call.
      ArrayList alstCommands = new ArrayList();
      PopulateCommands(alstCommands);

      int intCount = 0;
      int intSearchIndex = -1;
      string strCommand = string.Empty;

      while (true)
      {
        intSearchIndex = pstrCommandline.IndexOf(',', intCount);

        if (intSearchIndex == -1)
        {
          break;
        }

        strCommand = pstrCommandline.Substring(intSearchIndex + 1);
        // Upper-casing the text means only upper-case entries in the command list can match.
        strCommand = strCommand.Trim().ToUpperInvariant();

        // Commas followed by these run options and markers always stay as separators.
        if (!strCommand.StartsWith("&NOPRODUCTIONSERVERWARNING") &&
            !strCommand.StartsWith("&VALIDATERUN") &&
            !strCommand.StartsWith("&ENDSESSION") && !strCommand.StartsWith("#_ECDT_#")
            && !strCommand.StartsWith("-SCH") &&
            !strCommand.StartsWith("-EBD"))
        {
          // A comma is kept as a separator only when the next three characters are a listed
          // command. Otherwise it is treated as part of the preceding value.
          if (strCommand.Length < 3 || !alstCommands.Contains(strCommand.Substring(0, 3)))
          {
            // Check if the command is a call to an embedded file name
            if (strCommand.Length < 2 || (strCommand.Substring(0, 2) != "#E"))
            {
              pstrCommandline = pstrCommandline.Remove(intSearchIndex, 1);
              pstrCommandline = pstrCommandline.Insert(intSearchIndex, Convert.ToString('\u0080'));
            }
          }
        }
        // Searching resumes after the comma just handled, whether or not it was masked.
        intCount = intSearchIndex + 1;
      }

      objLog.Debug("Parsing Command Line Parameters : Success");
      return pstrCommandline;
    }

    /// <summary>
    /// This function is used to prepares the list of Commands which can be called
    /// from the Command line... ( Listed on 14 NOv,2007 )
    /// </summary>
    /// <param name="palstCommands">Array List which have the commands </param>
    private static void PopulateCommands(ArrayList palstCommands)
    {
      objLog.Debug("Populating the commands which can be used by command-line");

      // Entries are three-character upper-case prefixes that ParseCommandLineParameter compares
      // against. A new command missing from this list has the comma before it masked, so it is
      // merged into the previous value.
      palstCommands.Add("#AE");
      palstCommands.Add("#AR");
      palstCommands.Add("#BD");
      palstCommands.Add("#F1");
      palstCommands.Add("#L1");

      //Newly Added S1 screen from Runner End.
      palstCommands.Add("#S1");

      palstCommands.Add("#NT");
      palstCommands.Add("#XS");
      palstCommands.Add("#AL");    //  Add log
      palstCommands.Add("+KC");
      palstCommands.Add("+DL");
      palstCommands.Add("+DB");
      palstCommands.Add("#DS");
      palstCommands.Add("+EL");    //  Execute MS Excel linked objects    
      palstCommands.Add("+EM");    //  Execute Macros                    
      palstCommands.Add("+HT");
      palstCommands.Add("+LG");
      palstCommands.Add("+MB");    //  Mouse button action
      palstCommands.Add("+MT");
      palstCommands.Add("+RE");
      palstCommands.Add("+RP");
      palstCommands.Add("+RS");
      palstCommands.Add("+RT");
      palstCommands.Add("+SA");    //  Single sign-one
      palstCommands.Add("+SF");
      palstCommands.Add("+SR");
      palstCommands.Add("+TT");
      palstCommands.Add("+NE");
      palstCommands.Add("+TX");    //  Text Element values from SAP screen
      palstCommands.Add("+BI");
      palstCommands.Add("#AT");    //  Audit Trail Log
      palstCommands.Add("#RC");    //  Row Count log
      objLog.Debug("Populating the commands which can be used by command-line : Success");
    }

  }
}
