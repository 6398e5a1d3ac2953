// Stand-in for SAP GUI's scripting API (SAPFEWSELib): the component base types and collections.
// SAP GUI is a host program that can't run here; this plain in-process replacement keeps each
// session's screen of components (see GuiSession) so that the project's record and run code runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace SAPFEWSELib
{
    /// <summary>
    ///     A node of the GUI tree. Its id is the path from /app; type and name come from the id's last
    ///     part, e.g. "txtRSYST-MANDT" is a GuiTextField named RSYST-MANDT.
    /// </summary>
    public class GuiComponent
    {
        // Id prefixes and their component types, longer prefixes before shorter ones they start with.
        private static readonly string[][] Prefixes =
        {
            new[] { "shellcont", "GuiContainerShell" }, new[] { "shell", "GuiShell" }, new[] { "ctxt", "GuiCTextField" },
            new[] { "cntl", "GuiCustomControl" }, new[] { "okcd", "GuiOkCodeField" }, new[] { "sbar", "GuiStatusbar" },
            new[] { "tbar", "GuiToolbar" }, new[] { "mbar", "GuiMenubar" }, new[] { "titl", "GuiTitlebar" },
            new[] { "tabs", "GuiTabStrip" }, new[] { "tabp", "GuiTab" }, new[] { "wnd", "GuiMainWindow" },
            new[] { "usr", "GuiUserArea" }, new[] { "txt", "GuiTextField" }, new[] { "pwd", "GuiPasswordField" },
            new[] { "lbl", "GuiLabel" }, new[] { "chk", "GuiCheckBox" }, new[] { "rad", "GuiRadioButton" },
            new[] { "cmb", "GuiComboBox" }, new[] { "btn", "GuiButton" }, new[] { "tbl", "GuiTableControl" },
            new[] { "sub", "GuiSimpleContainer" }, new[] { "box", "GuiBox" }, new[] { "mnu", "GuiContextMenu" }
        };

        private readonly GuiComponentCollection children = new GuiComponentCollection();

        internal GuiComponent(string type, string name, string id, object parent)
        {
            this.Type = type;
            this.Name = name;
            this.Id = id;
            this.Parent = parent;
        }

        public string Id { get; private set; }
        public string Name { get; private set; }
        public string Type { get; private set; }
        public object Parent { get; private set; }
        public GuiComponentCollection Children
        {
            get { return this.children; }
        }

        /// <summary>The session showing this component; null for the application and connections.</summary>
        internal GuiSession Session
        {
            get
            {
                object objNode = this;
                while (objNode is GuiComponent && !(objNode is GuiSession))
                {
                    objNode = ((GuiComponent)objNode).Parent;
                }
                return objNode as GuiSession;
            }
        }

        /// <summary>
        ///     While its session records, tells the session's listeners what the user did here: one
        ///     array per chained call, {"M", method, args...} or {"SP", property, value}.
        /// </summary>
        internal void Recorded(params object[][] pobjCommands)
        {
            GuiSession objSession = this.Session;
            if (objSession != null && objSession.Record)
            {
                objSession.OnChange(this, pobjCommands);
            }
        }

        /// <summary>Creates the component that the id part names, below the parent.</summary>
        internal static GuiComponent Create(string pstrSegment, GuiComponent pobjParent, GuiScreen.Entry pobjEntry)
        {
            string strType = "GuiVComponent";
            string strName = pstrSegment;
            foreach (string[] arrPrefix in Prefixes)
            {
                if (pstrSegment.StartsWith(arrPrefix[0], StringComparison.Ordinal))
                {
                    strType = arrPrefix[1];
                    // A table cell's name leaves out its index: "txtPOS-MATNR[0,3]" is POS-MATNR.
                    string strRest = pstrSegment.Substring(arrPrefix[0].Length);
                    if (strRest.IndexOf('[') > 0)
                    {
                        strRest = strRest.Substring(0, strRest.IndexOf('['));
                    }
                    if (strRest.Length > 0 && !strRest.StartsWith("["))
                    {
                        strName = strRest;
                    }
                    break;
                }
            }
            string strId = pobjParent.Id + "/" + pstrSegment;
            switch (strType)
            {
                case "GuiMainWindow":
                    return new GuiFrameWindow(pstrSegment == "wnd[0]" ? strType : "GuiModalWindow", strName, strId, pobjParent);
                case "GuiButton":
                    return new GuiButton(strType, strName, strId, pobjParent);
                case "GuiCheckBox":
                case "GuiRadioButton":
                    return new GuiCheckBox(strType, strName, strId, pobjParent);
                case "GuiComboBox":
                    return new GuiComboBox(strType, strName, strId, pobjParent);
                case "GuiStatusbar":
                    return new GuiStatusbar(strType, strName, strId, pobjParent);
                case "GuiContextMenu":
                    return new GuiContextMenu(strType, strName, strId, pobjParent);
                case "GuiTableControl":
                    return new GuiTableControl(strType, strName, strId, pobjParent, pobjEntry);
                case "GuiShell":
                    return new GuiGridView(strType, strName, strId, pobjParent, pobjEntry);
                default:
                    return new GuiVComponent(strType, strName, strId, pobjParent);
            }
        }
    }

    /// <summary>A visible component: it has a text, can take the focus and be highlighted.</summary>
    public class GuiVComponent : GuiComponent
    {
        private string value = string.Empty;

        internal GuiVComponent(string type, string name, string id, object parent)
            : base(type, name, id, parent)
        {
            this.Tooltip = string.Empty;
        }

        // A table cell keeps its value in the table, at its column and screen row.
        internal GuiTableControl Table;
        internal int Column;
        internal int ScreenRow;

        /// <summary>The component's value as the screen holds it, without recording.</summary>
        internal string Value
        {
            get { return this.Table == null ? this.value : this.Table.GetValue(this.Column, this.ScreenRow); }
            set
            {
                if (this.Table == null)
                {
                    this.value = value ?? string.Empty;
                }
                else
                {
                    this.Table.SetValue(this.Column, this.ScreenRow, value ?? string.Empty);
                }
            }
        }

        internal bool Highlighted { get; private set; }

        public string Text
        {
            get { return this.Value; }
            set
            {
                this.Recorded(new object[] { "SP", "text", value });
                this.Value = value;
            }
        }

        public string Tooltip { get; internal set; }

        public bool Visualize(bool on, object innerObject = null)
        {
            this.Highlighted = on;
            return true;
        }

        public void SetFocus()
        {
            this.Recorded(new object[] { "M", "setFocus" });
            GuiSession objSession = this.Session;
            if (objSession != null)
            {
                objSession.OnFocus(this);
            }
        }
    }

    /// <summary>Children of a component; Item and ElementAt take the zero-based index.</summary>
    public class GuiComponentCollection : IEnumerable
    {
        private readonly List<GuiComponent> items = new List<GuiComponent>();

        public int Count
        {
            get { return this.items.Count; }
        }

        public GuiComponent Item(object index)
        {
            return this.ElementAt(Convert.ToInt32(index));
        }

        public GuiComponent ElementAt(int index)
        {
            if (index < 0 || index >= this.items.Count)
            {
                throw new COMException("Bad index " + index, unchecked((int)0x8002000B));
            }
            return this.items[index];
        }

        public IEnumerator GetEnumerator()
        {
            return this.items.GetEnumerator();
        }

        internal void Add(GuiComponent pobjComponent)
        {
            this.items.Add(pobjComponent);
        }

        internal void Remove(GuiComponent pobjComponent)
        {
            this.items.Remove(pobjComponent);
        }

        internal void Clear()
        {
            this.items.Clear();
        }
    }
}
