#region Using Directives
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Data;
using System.Data.OleDb;
using System.Net;
using log4net;
using Microsoft.Win32;
using System.IO.Compression;
using System.Diagnostics;
using ICSharpCode.SharpZipLib.Zip;
#endregion

namespace ShuttleEngine.ExtendedControls
{
	/// <summary>
	/// Implements a DataGridViewCell.
	/// </summary>
	public sealed class DataGridViewComboEditBoxCell : DataGridViewComboBoxCell
	{
		private static ILog _log;

		/// <summary>
		/// This is a property of type <see cref="ILog"/> that is used to log errors or messages.
		/// </summary>
		public static ILog Log
		{
			get
			{
				if (_log == null)
				{

					_log = LogManager.GetLogger("AppTrace");
				}
				return _log;
			}
		}

		/// <summary>
		/// Gets the edit type.
		/// </summary>
		/// <value>The edit type.</value>
		public override Type EditType
		{
			get
			{
				return typeof(DataGridViewComboBoxEditingControl);
			}
		}

		/// <summary>
		/// Initializes the edit control column style based on requirement.
		/// </summary>
		/// <param name="rowIndex">Index of the row.</param>
		/// <param name="initialFormattedValue">The initial formatted value.</param>
		/// <param name="dataGridViewCellStyle">The data grid view cell style.</param>
		public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
		{
			Log.Debug("Initializing Editing Controls");
			base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
			ComboBox objCmb = (ComboBox)this.DataGridView.EditingControl;
			if (objCmb != null)
			{
				// DropDown lets the user type a value that is not in the list, unlike the default
				// DropDownList editing style.
				objCmb.DropDownStyle = ComboBoxStyle.DropDown;
			}
			Log.Debug("Initializing Editing Controls : Success");
		}
	}
	/// <summary>
	/// Creates a DataGridViewCell type class named DataGridViewDisableCheckboxCell. Inherits from <see cref="DataGridViewCheckBoxCell">CheckBoxMCell</see>.
	/// </summary>
	public sealed class DataGridViewDisableCheckBoxCell : DataGridViewCheckBoxCell
	{
		private static ILog _log;
		private bool enabledValue;
		/// <summary>
		/// This is a property of type <see cref="ILog"/> that is used to log errors or messages.
		/// </summary>
		public static ILog Log
		{
			get
			{
				if (_log == null)
				{
					_log = LogManager.GetLogger("AppTrace");
				}
				return _log;
			}
		}

		/// <summary>
		/// Gets and sets the value for the cell whether to set the cell visiblity as enabled or disabled.
		/// </summary>
		/// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
		public bool Enabled
		{
			get
			{
				return this.enabledValue;
			}
			set
			{
				this.enabledValue = value;
			}
		}

		/// <summary>
		/// Overriden method that sets the clone of the cell. This is trigerred when some cells need to reconise the 
		/// same type of property. Used when checkbox cell is created
		/// </summary>
		/// <returns>object</returns>
		public override object Clone()
		{
			// The base Clone does not copy fields added by a subclass. Without this line, copies
			// made from the template would lose Enabled.
			DataGridViewDisableCheckBoxCell myDataGridViewDisableCheckBoxCell = (DataGridViewDisableCheckBoxCell)base.Clone();
			myDataGridViewDisableCheckBoxCell.Enabled = this.Enabled;
			return myDataGridViewDisableCheckBoxCell;
		}

		/// <summary>
		/// Overriden paint method that sets the style format for checkbox cell.
		/// </summary>
		/// <param name="graphics">The graphics</param>
		/// <param name="clipBounds">The clip bounds.</param>
		/// <param name="cellBounds">The cell bounds.</param>
		/// <param name="rowIndex">Index of the row.</param>
		/// <param name="elementState">State of the element.</param>
		/// <param name="value">The value.</param>
		/// <param name="formattedValue">The formatted value.</param>
		/// <param name="errorText">The error text.</param>
		/// <param name="cellStyle">The cell style.</param>
		/// <param name="advancedBorderStyle">The advanced border style.</param>
		/// <param name="paintParts">The paint parts.</param>
		protected override void Paint(System.Drawing.Graphics graphics, System.Drawing.Rectangle clipBounds, System.Drawing.Rectangle cellBounds, int rowIndex, DataGridViewElementStates elementState, object value,
	object formattedValue, string errorText, DataGridViewCellStyle cellStyle,
	DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
		{
			Log.Debug("Setting Drawing and Paint related Options");
			// Draw the cell background, if specified.
			SolidBrush cellBackground = new SolidBrush(cellStyle.BackColor);
			graphics.FillRectangle(cellBackground, cellBounds);
			cellBackground.Dispose();

			// Draw the cell borders, if specified.
			PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);

			// Calculate the area in which to draw the checkbox.
			Rectangle checkBoxArea = cellBounds;
			Rectangle borderWidths = BorderWidths(advancedBorderStyle);
			checkBoxArea.X += borderWidths.X;
			checkBoxArea.Y += borderWidths.Y;
			checkBoxArea.Height -= borderWidths.Height;
			checkBoxArea.Width -= borderWidths.Width;

			// The -7 offsets centre a glyph about 14 pixels wide. For example, a 40x20 cell at
			// (0,0) puts it at (13,3).
			Point checkBoxLocation = new Point(
				cellBounds.X + cellBounds.Width / 2 - 7,
				cellBounds.Y + cellBounds.Height / 2 - 7);

			// The checkbox is always drawn disabled, so the user cannot toggle it. Enabled only
			// chooses between the checked and unchecked look.
			if (this.enabledValue == true)
			{
				CheckBoxRenderer.DrawCheckBox(
					graphics, checkBoxLocation, System.Windows.Forms.VisualStyles.CheckBoxState.CheckedDisabled);
			}
			else
			{
				CheckBoxRenderer.DrawCheckBox(
					graphics, checkBoxLocation, System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedDisabled);
			}
			Log.Debug("Setting Drawing and Paint related Options : Success");
		}
	}
	/// <summary>
	/// Creates a DataGridViewCell type class named ImageComboBoxCell. Inherits from <see cref="DataGridViewComboBoxCell">ComboBoxCell</see>.
	/// </summary>
	/// <example>
	/// <code>
	/// DataGridViewComboBoxColumn comboCol = new DataGridViewComboBoxColumn();
	/// this.dataGridView1.Columns.Insert(2, comboCol);
	/// comboCol.CellTemplate = new ImageComboBoxCell();
	/// </code></example>
	public class ImageComboBoxCell : DataGridViewComboBoxCell
	{
		private int _datasourceType;

		/// <summary>
		/// Gets or sets the type of the datasource.
		/// </summary>
		/// <value>The type of the datasource.</value>
		public int DatasourceType
		{
			get
			{
				return _datasourceType;
			}
			set
			{
				_datasourceType = value;
				switch (_datasourceType)
				{
					case 0:
						// Slot order is fixed: 0 is upload into SAP, 1 is read from SAP, 2 is
						// fixed value. Paint and OnDrawItem index the table by these slots.
						ShuttleEngine.UtilityFiles.UtilityFunctions.MpTypePic[0] = ShuttleEngine.Properties.Resources.icon_xls_sap;
						// The icon table is static and shared, so setting this on any one cell
						// changes the icons drawn by every ImageComboBoxCell and
						// ImageComboBoxEditingControl. Values other than 0 to 3 leave the table as
						// it was.
						ShuttleEngine.UtilityFiles.UtilityFunctions.MpTypePic[1] = ShuttleEngine.Properties.Resources.icon_sap_xls;
						ShuttleEngine.UtilityFiles.UtilityFunctions.MpTypePic[2] = ShuttleEngine.Properties.Resources.icon_tag;
						break;
					case 1:
						ShuttleEngine.UtilityFiles.UtilityFunctions.MpTypePic[0] = ShuttleEngine.Properties.Resources.icon_access_sap;
						ShuttleEngine.UtilityFiles.UtilityFunctions.MpTypePic[1] = ShuttleEngine.Properties.Resources.icon_sap_access;
						ShuttleEngine.UtilityFiles.UtilityFunctions.MpTypePic[2] = ShuttleEngine.Properties.Resources.icon_tag;
						break;
					case 2:
						ShuttleEngine.UtilityFiles.UtilityFunctions.MpTypePic[0] = ShuttleEngine.Properties.Resources.icon_dataform_sap;
						ShuttleEngine.UtilityFiles.UtilityFunctions.MpTypePic[1] = ShuttleEngine.Properties.Resources.icon_sap_dataform;
						ShuttleEngine.UtilityFiles.UtilityFunctions.MpTypePic[2] = ShuttleEngine.Properties.Resources.icon_tag;
						break;
					case 3:
						ShuttleEngine.UtilityFiles.UtilityFunctions.MpTypePic[0] = ShuttleEngine.Properties.Resources.icon_google_sap;
						ShuttleEngine.UtilityFiles.UtilityFunctions.MpTypePic[1] = ShuttleEngine.Properties.Resources.icon_sap_google;
						ShuttleEngine.UtilityFiles.UtilityFunctions.MpTypePic[2] = ShuttleEngine.Properties.Resources.icon_tag;
						break;

				}

			}
		}

		/// <summary>
		/// This sets the type of cell . It is used in such cases where image lists are used. For example, in 
		/// manage parameters section in designer, this cell type is used.
		/// </summary>
		/// <value>The type of the cell.</value>
		public override System.Type EditType
		{
			get
			{
				return typeof(ImageComboBoxEditingControl);
			}
		}

		/// <summary>
		/// This is an overriden method that sets the style of cell based on it's state and rows.
		/// </summary>
		/// <param name="graphics">The graphics.</param>
		/// <param name="clipBounds">The clip bounds.</param>
		/// <param name="cellBounds">The cell bounds.</param>
		/// <param name="rowIndex">Index of the row.</param>
		/// <param name="cellState">State of the cell.</param>
		/// <param name="value">The value.</param>
		/// <param name="formattedValue">The formatted value.</param>
		/// <param name="errorText">The error text.</param>
		/// <param name="cellStyle">The cell style.</param>
		/// <param name="advancedBorderStyle">The advanced border style.</param>
		/// <param name="paintParts">The paint parts.</param>
		protected override void Paint(System.Drawing.Graphics graphics,
			System.Drawing.Rectangle clipBounds, System.Drawing.Rectangle cellBounds, int rowIndex,
			DataGridViewElementStates cellState, object value, object formattedValue, string errorText,
			DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle,
			DataGridViewPaintParts paintParts)
		{
			// Emptying the formatted value makes the base paint draw no text, so the cell shows
			// only the direction icon drawn below.
			formattedValue = string.Empty;
			base.Paint(graphics, clipBounds, cellBounds, rowIndex,
			cellState, value, formattedValue, errorText,
			cellStyle, advancedBorderStyle, paintParts);

			// Background and border are repainted only for unselected cells, which keeps the
			// selection highlight painted by the base call.
			if ((cellState & DataGridViewElementStates.Selected) != DataGridViewElementStates.Selected)
			{
				if ((paintParts & DataGridViewPaintParts.Background) == DataGridViewPaintParts.Background)
				{
					SolidBrush cellBackground = new SolidBrush(cellStyle.BackColor);
					graphics.FillRectangle(cellBackground, cellBounds);
					cellBackground.Dispose();
				}

				if ((paintParts & DataGridViewPaintParts.Border) == DataGridViewPaintParts.Border)
				{
					PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);
				}
			}

			GraphicsContainer oldContainerState = graphics.BeginContainer();
			if ((rowIndex > -1) && (value != null))
				if (value.ToString() == "UPLOADFROMDS")
				{
					// The tooltip is set while painting, so it follows whichever value was drawn
					// last. Values other than the three known ones keep the previous tooltip and
					// draw no icon.
					this.ToolTipText = ShuttleEngine.Resource.ShuttleResource.IDT_UploadToSAP;
					// The 3 pixel offset keeps the icon off the cell border.
					graphics.DrawImageUnscaled(ShuttleEngine.UtilityFiles.UtilityFunctions.MpTypePic[0], cellBounds.Location.X + 3, cellBounds.Location.Y + 3);
				}
				else if (value.ToString() == "READFROMSAP")
				{
					this.ToolTipText = ShuttleEngine.Resource.ShuttleResource.IDT_ReadFromSAP;
					graphics.DrawImageUnscaled(ShuttleEngine.UtilityFiles.UtilityFunctions.MpTypePic[1], cellBounds.Location.X + 3, cellBounds.Location.Y + 3);
				}
				else if (value.ToString() == "FIXEDVALUEUPLOAD")
				{
					this.ToolTipText = ShuttleEngine.Resource.ShuttleResource.IDT_FixedValue;
					graphics.DrawImageUnscaled(ShuttleEngine.UtilityFiles.UtilityFunctions.MpTypePic[2], cellBounds.Location.X + 3, cellBounds.Location.Y + 3);
				}
			graphics.EndContainer(oldContainerState);
		}
	}
	/// <summary>
	/// Creates a DataGridViewComboBoxEditingControl class named ImageComboBoxEditingControl. Inherits from <see cref="DataGridViewComboBoxEditingControl">ComboBoxEditingControl</see>.
	/// </summary>
	/// <example>
	/// <code>
	/// DataGridViewComboBoxColumn comboCol = new DataGridViewComboBoxColumn();
	/// this.dataGridView1.Columns.Insert(2, comboCol);
	/// comboCol.CellTemplate = new ImageComboBoxCell();
	/// dataGridView1.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(this.Sheet1_EditingControlShowing);
	/// 
	/// private void Sheet1_EditingControlShowing (object sender, DataGridViewEditingControlShowingEventArgs e)
	/// {}
	///</code></example>
	public class ImageComboBoxEditingControl : DataGridViewComboBoxEditingControl
	{

		/// <summary>
		/// Default Constructor.
		/// </summary>
		public ImageComboBoxEditingControl()
			: base()
		{
			// OwnerDrawFixed is what makes OnDrawItem run for each list item, so the icons appear
			// in the drop-down.
			this.DrawMode = DrawMode.OwnerDrawFixed;
			// DropDownList limits the choice to the listed values, which are the only values Paint
			// and OnDrawItem know how to draw.
			this.DropDownStyle = ComboBoxStyle.DropDownList;
		}

		/// <summary>
		/// This is an Overriden method.
		/// </summary>
		/// <param name="e">Event Argument</param>
		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			string strSelectedText = string.Empty;
			base.OnDrawItem(e);

			// Item backgrounds alternate: the focused item uses the highlight colour, odd indexes
			// and the edit portion use the window colour, and even indexes use ControlLight.
			if ((e.State & DrawItemState.Focus) == DrawItemState.Focus) //When the item is in Focus (Selected)
			{
				e.Graphics.FillRectangle(new SolidBrush(SystemColors.Highlight), e.Bounds);

			}
			else if (((e.State & DrawItemState.ComboBoxEdit) == DrawItemState.ComboBoxEdit) || ((e.Index % 2) == 1))
			{
				e.Graphics.FillRectangle(new SolidBrush(SystemColors.Window), e.Bounds);
			}
			else
			{
				e.Graphics.FillRectangle(new SolidBrush(SystemColors.ControlLight), e.Bounds);
			}

			Graphics objGraphics = e.Graphics;
			GraphicsContainer oldContainerState = objGraphics.BeginContainer();
			// An index of -1 means there is no item to draw. The text stays empty, so no icon is
			// drawn.
			if (e.Index > -1)
			{
				strSelectedText = this.Items[e.Index].ToString();
			}
			if (strSelectedText == "UPLOADFROMDS") //If SAPUpload is selected
			{
				objGraphics.DrawImageUnscaled(ShuttleEngine.UtilityFiles.UtilityFunctions.MpTypePic[0], e.Bounds.Location);
			}
			else if (strSelectedText == "READFROMSAP") //If SAP is selected
			{
				objGraphics.DrawImageUnscaled(ShuttleEngine.UtilityFiles.UtilityFunctions.MpTypePic[1], e.Bounds.Location);
			}
			else if (strSelectedText == "FIXEDVALUEUPLOAD") //If fixed value is selected
			{
				objGraphics.DrawImageUnscaled(ShuttleEngine.UtilityFiles.UtilityFunctions.MpTypePic[2], e.Bounds.Location);
			}
			objGraphics.EndContainer(oldContainerState);
		}
	}
	/// <summary>
	/// Creates a DataGridViewTextBoxColumn named TextAndImageColumn. Inherits from <see cref="DataGridViewTextBoxColumn">TextBoxCol</see>.Used to create column of type TextAndImageCell.
	/// </summary>
	public sealed class TextAndImageColumn : DataGridViewTextBoxColumn
	{
		private Image imageValue;
		private Size imageSize;
		private static ILog _log;
		/// <summary>
		/// Default Constructor which sets the celltemplate value
		/// </summary>
		/// <example>
		/// dataGridView1.Columns.Add(new TextAndImageColumn());
		/// </example>
		public TextAndImageColumn()
		{
			this.CellTemplate = new ShuttleEngine.ExtendedControls.TextAndImageCell();
			ShuttleEngine.ExtendedControls.TextAndImageColumn.Log.Debug("Cell Template initialized");
		}
		/// <summary>
		/// This is a property of type <see cref="ILog"/> that is used to log errors or messages.
		/// </summary>
		public static ILog Log
		{
			get
			{
				if (_log == null)
				{
					_log = LogManager.GetLogger("AppTrace");
				}
				return _log;
			}
		}


		/// <summary>
		/// Sets the image value to the cell
		/// </summary>
		public Image Image
		{
			get
			{
				return imageValue;
			}
			set
			{
				// Don't proceed if the same image is set.
				if ((Image != value))
				{
					imageValue = value;
					imageSize = value.Size;
					if (this.InheritedStyle != null)
					{
						Padding inheritedPadding = this.InheritedStyle.Padding;
						// The left padding is set to the image width so the text starts to the
						// right of the image. The top, right and bottom padding are kept from the
						// inherited style.
						this.DefaultCellStyle.Padding = new Padding(imageSize.Width,
							inheritedPadding.Top, inheritedPadding.Right,
							inheritedPadding.Bottom);

					}
				}
			}
		}

		/// <summary>
		/// Used to increase performance by cloning the structure instead of creating a new one
		/// </summary>
		/// <returns>object</returns>
		public override object Clone()
		{
			ShuttleEngine.ExtendedControls.TextAndImageColumn c =
				(base.Clone() as ShuttleEngine.ExtendedControls.TextAndImageColumn);
			// Copied by hand because the base Clone does not carry these subclass fields.
			c.imageValue = imageValue;
			c.imageSize = imageSize;
			return c;
		}
	}
	/// <summary>
	/// Creates a DataGridViewTextBoxCell class named TextAndImageCell. Inherits from  <see cref="DataGridViewTextBoxCell">TextBoxCell</see>.
	/// </summary>
	public sealed class TextAndImageCell : DataGridViewTextBoxCell
	{
		private static ILog _log;
		private System.Drawing.Image imageValue;
		private System.Drawing.Size imageSize;
		private short imageNumber;
		private System.Drawing.Image[] images;
		private int mIndentLevel;
		/// <summary>
		/// Constructor. initializes the size fo the images array.
		/// </summary>
		public TextAndImageCell()
		{
			ShuttleEngine.ExtendedControls.TextAndImageCell.Log.Debug("Image aray initialized");
			// The array holds one image per indent level, so IndentLevel must not exceed 50 or
			// filling it will throw.
			images = new System.Drawing.Image[50];
		}
		/// <summary>
		/// This is a property of type <see cref="ILog"/> that is used to log errors or messages.
		/// </summary>
		public static ILog Log
		{
			get
			{
				if (_log == null)
				{

					_log = LogManager.GetLogger("AppTrace");
				}
				return _log;
			}
		}
		/// <summary>
		/// Sets the indent level.
		/// </summary>
		/// <value>The indent level.</value>
		public int IndentLevel
		{
			get
			{
				return mIndentLevel;
			}
			set
			{
				//Store the left padding data
				Padding padding = this.Style.Padding;
				mIndentLevel = value;
				// Paint draws exactly imageNumber indent images, so it must track the indent
				// level.
				imageNumber = (short)mIndentLevel;
				Array.Clear(images, 0, 10);
				// The left padding is reset to zero, and the indent images are drawn over the
				// start of the cell.
				this.Style.Padding = new Padding(0, padding.Top,
					padding.Right, padding.Bottom);
				for (int i = 0; i < mIndentLevel; i++)
				{
					images[i] = Properties.Resources.construct_mid;
				}

			}
		}

		/// <summary>
		/// Used to increase performance by cloning the structure instead of creating a new one
		/// </summary>
		/// <returns>object</returns>
		public override object Clone()
		{
			ShuttleEngine.ExtendedControls.TextAndImageCell c = base.Clone() as ShuttleEngine.ExtendedControls.TextAndImageCell;
			c.imageValue = imageValue;
			c.imageSize = imageSize;
			return c;
		}
		/// <summary>
		///  This is an overriden method that sets the style of cell based on it's state and rows
		/// </summary>
		/// <param name="graphics">The graphics.</param>
		/// <param name="clipBounds">The clip bounds.</param>
		/// <param name="cellBounds">The cell bounds.</param>
		/// <param name="rowIndex">Index of the row.</param>
		/// <param name="cellState">State of the cell.</param>
		/// <param name="value">The value.</param>
		/// <param name="formattedValue">The formatted value.</param>
		/// <param name="errorText">The error text.</param>
		/// <param name="cellStyle">The cell style.</param>
		/// <param name="advancedBorderStyle">The advanced border style.</param>
		/// <param name="paintParts">The paint parts.</param>
		protected override void Paint(System.Drawing.Graphics graphics,
			System.Drawing.Rectangle clipBounds, System.Drawing.Rectangle cellBounds, int rowIndex,
			DataGridViewElementStates cellState, object value, object formattedValue, string errorText,
			DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle,
			DataGridViewPaintParts paintParts)
		{
			ShuttleEngine.ExtendedControls.TextAndImageCell.Log.Debug("Setting Paint and Drawing options");
			int intimgCount = imageNumber;
			int intStep = 0;
			System.Drawing.Image construct = null;
			base.Paint(graphics, clipBounds, cellBounds, rowIndex,
			cellState, value, formattedValue, errorText,
			cellStyle, advancedBorderStyle, paintParts);
			System.Drawing.Drawing2D.GraphicsContainer oldContainerState =
				graphics.BeginContainer();
			// The clip keeps the indent and construct images inside the cell. It is undone by
			// EndContainer at the end of the method.
			graphics.SetClip(cellBounds);
			if (intimgCount >= 1)
			{
				ShuttleEngine.ExtendedControls.TextAndImageCell.Log.Debug("Drawing image clipped to cell");
				// Indent images are drawn side by side. For example, three 16 pixel images put the
				// construct image at X+48.
				for (int j = 0; j < intimgCount; j++)
				{

					graphics.DrawImageUnscaled(images[j], cellBounds.Location.X + intStep,
						cellBounds.Location.Y);
					intStep += images[j].Width;
				}
			}
			// DO and LO mark loop start and end. IF, ES and EI mark the branch markers. Any other
			// value draws only the indent.
			if (value != null)
			{
				if (value.ToString() == "DO")
				{
					construct = Properties.Resources.do_while_start;

				}

				else
					if (value.ToString() == "LO")
					{
						construct = Properties.Resources.do_while_end;

					}

					else if (value.ToString() == "IF")
					{
						construct = Properties.Resources.if_loop_top;
					}
					else if (value.ToString() == "ES")
					{
						construct = Properties.Resources.if_loop_top;
					}
					else if (value.ToString() == "EI")
					{
						construct = Properties.Resources.if_loop_bot;
					}
			}
			if (construct != null)
			{
				graphics.DrawImageUnscaled(construct, cellBounds.Location.X + intStep,
						cellBounds.Location.Y);
				intStep += construct.Width;
			}
			graphics.EndContainer(oldContainerState);
			ShuttleEngine.ExtendedControls.TextAndImageCell.Log.Debug("Setting Paint and Drawing options : Success");
		}



	}

}
namespace ShuttleEngine
{
	using System.Security.Cryptography;
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	/// This is structure definition for google documents
	/// </summary>
	public struct GoogleDocument
	{
		//Define the table structure for all documents
		public string Title;
		public string Link;
		public string Folder;
		public string Folderid;
		public DateTime ObjDate;
		public string ID;
		public bool Starred;
		public bool Hidden;
		public bool Viewed;
		public DocType enuDocType;

		public GoogleDocument(string pstrTitle, string pstrLink, string pstrFolder, string pstrFolderiD, string pstrID,
			DateTime pdtDate, bool pblnStarred, bool pblnHidden,
			bool pblnViewed, DocType penuDocType)
		{
			this.Title = pstrTitle;
			this.Link = pstrLink;
			this.Folder = pstrFolder;
			this.ObjDate = pdtDate;
			this.ID = pstrID;
			this.Folderid = pstrFolderiD;
			this.Starred = pblnStarred;
			this.Hidden = pblnHidden;
			this.Viewed = pblnViewed;
			this.enuDocType = penuDocType;
		}
	}
	/// <summary>
	/// Singleton that connects to Google Spreadsheets and lists folders and documents.
	/// </summary>
	public class GoogleService
	{

		public System.Data.DataTable ObjTableFolders;
		public GoogleDocument[] GoogleDocumentArray;
		private static GoogleService objGoogleService;
		/// <summary>
		/// A single lock guards both the creation and the replacement of the singleton.
		/// </summary>
		private static readonly object lockobject = new object();
		private Google.GData.Spreadsheets.SpreadsheetsService mobjService;
		private bool isConnectionOpen;
		private GoogleService.EnuAccountType accountType = EnuAccountType.HOSTED_OR_GOOGLE;
		private string fileName = string.Empty;

		/// <summary>
		/// Account types used when signing in.
		/// </summary>
		public enum EnuAccountType
		{
			GOOGLE = 0,
			HOSTED = 1,
			HOSTED_OR_GOOGLE = 2
		}

		/// <summary>
		/// Document views that can be listed.
		/// </summary>
		public enum ViewItems
		{
			AllItems = 0,
			OwnedByMe = 1,
			OpenedByMe = 2,
			Starred = 3,
			Hidden = 4
		}

		/// <summary>
		/// Default Constructor
		/// </summary>
		private GoogleService()
		{
			// Set the google application name
			this.mobjService = new Google.GData.Spreadsheets.SpreadsheetsService("Talberen_Transaction_GSpreadSheet");
		}
		/// <summary>
		/// Done because of singleton implementation
		/// </summary>
		public static GoogleService Instance
		{
			get
			{
				lock (lockobject)
				{
					if (objGoogleService == null)
					{
						objGoogleService = new GoogleService();
					}

					return objGoogleService;
				}
			}
			set
			{
				lock (lockobject)
				{
					// A replacement instance is accepted only while none exists yet. Once Instance
					// has been read, this setter is ignored.
					if (objGoogleService == null)
					{
						objGoogleService = value;
					}
				}
			}
		}

		/// <summary>
		/// Enumeration used to determine account type whether Hosted or Google
		/// </summary>
		public EnuAccountType AccountType
		{
			set
			{
				this.accountType = value;
			}
			get
			{
				return this.accountType;
			}
		}

		/// <summary>
		/// Gets or sets the file name.
		/// </summary>
		public string FileName
		{
			set
			{
				this.fileName = value;
			}
			get
			{
				return this.fileName;
			}
		}

		/// <summary>
		/// Object of a spreadsheet service which holds all data in a spreadsheet
		/// </summary>
		public Google.GData.Spreadsheets.SpreadsheetsService MobjService
		{
			get { return this.mobjService; }
			set { this.mobjService = value; }
		}

		/// <summary>
		/// Property used to denote whether connection against google is open or not
		/// </summary>
		public bool IsConnectionOpen
		{
			get { return this.isConnectionOpen; }
			set { this.isConnectionOpen = value; }
		}

		/// <summary>
		/// Property used to denote whether synching with google is being done or not
		/// </summary>
		public bool Synching
		{
			get;
			set;
		}

		/// <summary>
		/// Maps folder links to their titles.
		/// </summary>
		public System.Collections.Hashtable ObjFolderLinks
		{
			get;
			set;
		}

		/// <summary>
		/// Sets the user id and password for the spreadsheet service
		/// </summary>
		/// <param name="pstrEmail">User id to be set</param>
		/// <param name="pstrPassword">Password for corresponding account</param>
		public void SetUserCredentials(string pstrEmail, string pstrPassword)
		{
			try
			{
				// Set your credentials:

				this.mobjService.setUserCredentials(pstrEmail.Trim(), pstrPassword);

				// The login token is requested right away, so bad credentials fail here rather
				// than on the first feed request. The connection is marked open only after this
				// succeeds.
				this.mobjService.QueryClientLoginToken();

				this.isConnectionOpen = true;

				this.mobjService.Credentials = new Google.GData.Client.GDataCredentials(pstrEmail.Trim(), pstrPassword);

				// The enum member name, for example "HOSTED_OR_GOOGLE", is sent as the account
				// type, so renaming the members changes what is sent.
				this.mobjService.Credentials.AccountType = this.accountType.ToString();
			}
			catch (System.Net.WebException e)
			{
				// Only a 403 response is turned into the wrong-user-or-password message. Any other
				// WebException is swallowed, and IsConnectionOpen stays false.
				if (e.Message.Contains("403"))
				{
					throw new Exception(ShuttleEngine.Resource.ShuttleResource.IDS_UnamePwdIncorrect);
				}
			}
		}

		/// <summary>
		/// Clears the stored credentials and sets whether the user stays signed in
		/// </summary>
		public void ResetUserCredentials(bool pblnStaySignedIn)
		{
			ShuttleEngine.AppOptions.ApplicationOptions.Instance.GoogledocSettingsobj.StrUserName = string.Empty;
			ShuttleEngine.AppOptions.ApplicationOptions.Instance.GoogledocSettingsobj.StrPassword = string.Empty;
			ShuttleEngine.AppOptions.ApplicationOptions.Instance.GoogledocSettingsobj.BlnStaySignedin = pblnStaySignedIn;
		}

		/// <summary>
		/// Opens the selected Google spreadsheet in the default browser.
		/// </summary>
		/// <param name="pstrFileID">File ID of Spreadsheet to Open in Browser</param>
		public void LaunchApplication(string pstrFileID)
		{
			ProcessStartInfo strStartInfo = null;
			try
			{
				strStartInfo = new ProcessStartInfo("https://spreadsheets.google.com/ccc?key=" + pstrFileID);
				// Shell execution is what opens the address in the user's default browser.
				strStartInfo.UseShellExecute = true;
				strStartInfo.Verb = "open";
				System.Diagnostics.Process.Start(strStartInfo);
			}
			finally
			{
				strStartInfo = null;
			}
		}

		/// <summary>
		/// Function to get all Google Folders
		/// </summary>
		/// <returns>Return table containing list of all google folders</returns>
		public System.Data.DataTable GetFolderList()
		{
			// Prepare data communication with google, get a document feed and parse it into the list
			Google.Documents.DocumentsRequest docRequest = null;
			Google.GData.Client.RequestSettings setting = null;
			string strURIString = null;
			// A new table is created on every call, so a failed call returns an empty table, or a
			// partly filled one.
			this.ObjTableFolders = new DataTable();

			try
			{
				setting = new Google.GData.Client.RequestSettings("GoogleDocumentsSample", this.mobjService.Credentials);
				setting.AutoPaging = true;

				strURIString = this.GetURLString(ViewItems.OwnedByMe);

				docRequest = new Google.Documents.DocumentsRequest(setting);
				docRequest.Get<Google.Documents.Document>(new Uri(strURIString));
				setting.PageSize = 1;

				if (setting != null)
				{
					Google.GData.Client.Feed<Google.Documents.Document> feed = docRequest.GetFolders();
					this.ObjFolderLinks = new Hashtable();
					this.ObjTableFolders.Columns.Add("id");
					this.ObjTableFolders.Columns.Add("parentid");
					DataRow objRow;
					foreach (Google.Documents.Document entry in feed.Entries)
					{
						objRow = this.ObjTableFolders.NewRow();
						// Hashtable.Add throws on a repeated folder link. The catch below then
						// ends the loop, so the table holds only the rows added before it.
						this.ObjFolderLinks.Add(entry.Self, entry.Title);

						objRow[0] = entry.Self;
						// Folders with no parent are given the parent id "MY FOLDERS", which
						// serves as the root of the tree.
						if (entry.ParentFolders.Count == 0)
						{
							objRow[1] = "MY FOLDERS";
						}
						else
						{
							objRow[1] = entry.ParentFolders[0].ToString();
						}
						this.ObjTableFolders.Rows.Add(objRow);
					}
				}
			}
			catch
			{
			}

			return this.ObjTableFolders;
		}

		/// <summary>
		/// This Method will Fetch List of File which are in Specified Mode.
		/// </summary>
		public void SynchDataFiles()
		{
			try
			{
				// Synching is true only while the list is fetched. The finally block resets it
				// even if the fetch throws.
				this.Synching = true;
				this.GetFileList(ViewItems.OwnedByMe);
				this.Synching = false;
			}
			finally { this.Synching = false; }
		}

		/// <summary>
		/// Function to get all Google Documents
		/// </summary>
		/// <param name="penuViewItems">View item type</param>
		/// <returns>Return list of all google documents to be shown</returns>
		public GoogleDocument[] GetFileList(GoogleService.ViewItems penuViewItems)
		{
			// Prepare data communication with google, get a document feed and parse it into the list
			Google.Documents.DocumentsRequest docRequest = null;
			Google.GData.Client.RequestSettings setting = null;
			string strURIString = null;

			try
			{
				setting = new Google.GData.Client.RequestSettings("GoogleDocumentsSample", this.mobjService.Credentials);
				setting.AutoPaging = true;

				strURIString = this.GetURLString(penuViewItems);

				docRequest = new Google.Documents.DocumentsRequest(setting);
				docRequest.Get<Google.Documents.Document>(new Uri(strURIString));
				setting.PageSize = 1;

				if (setting != null)
				{
					Google.GData.Client.Feed<Google.Documents.Document> spreadsheetfeed = docRequest.GetSpreadsheets();
					Google.GData.Client.Feed<Google.Documents.Document> formfeed = docRequest.GetForms();

					// Returns null when there is no spreadsheet feed. In that case
					// GoogleDocumentArray keeps its previous contents.
					if (spreadsheetfeed == null)
						return null;
					// The array is sized for both feeds. The shared counter passed by ref places
					// the forms directly after the spreadsheets.
					this.GoogleDocumentArray = new GoogleDocument[spreadsheetfeed.Entries.Count() + formfeed.Entries.Count()];
					int i = 0;

					this.GetGoogleDocsList(spreadsheetfeed, DocType.Spreadsheet, ref i);
					this.GetGoogleDocsList(formfeed, DocType.Form, ref i);
				}
			}
			finally
			{
				docRequest = null;
				setting = null;
				strURIString = null;
			}
			return this.GoogleDocumentArray;
		}

		/// <summary>
		/// Sets the fields in google documents structure
		/// </summary>
		/// <param name="spreadsheetfeed">Feed for google documents</param>
		/// <param name="penuDocType">Enumeration to determine type of document we have</param>
		/// <param name="intCounter">Counter to determine the level</param>
		private void GetGoogleDocsList(Google.GData.Client.Feed<Google.Documents.Document> spreadsheetfeed, DocType penuDocType, ref int intCounter)
		{
			foreach (Google.Documents.Document entry in spreadsheetfeed.Entries)
			{
				GoogleDocument objDoc = new GoogleDocument();
				objDoc.Title = entry.Title;
				objDoc.ObjDate = entry.Updated;
				objDoc.enuDocType = penuDocType;
				// The ID is the resource id with its "spreadsheet:" prefix removed. For example,
				// "spreadsheet:abc" becomes "abc". Ids no longer than the prefix leave ID null.
				if (!string.IsNullOrEmpty(entry.ResourceId) && entry.ResourceId.Length > "spreadsheet:".Length)
					objDoc.ID = entry.ResourceId.Substring("spreadsheet:".Length);
				foreach (Google.GData.Client.AtomCategory category in entry.Categories)
				{
					if (category.Label.Equals("starred", StringComparison.InvariantCultureIgnoreCase))
					{
						objDoc.Starred = true;
					}
					else if (category.Label.Equals("hidden", StringComparison.InvariantCultureIgnoreCase))
					{
						objDoc.Hidden = true;
					}
					else if (category.Label.Equals("viewed", StringComparison.InvariantCultureIgnoreCase))
					{
						objDoc.Viewed = true;
					}
				}

				// Link, Folder and Folderid are filled only for entries that have a worksheets
				// feed link. Other entries keep them null.
				Google.GData.Client.AtomLink link = entry.DocumentEntry.Links.FindService("http://schemas.google.com/spreadsheets/2006#worksheetsfeed", null);

				if (link != null)
				{

					objDoc.Link = link.HRef.ToString();
					// Only the first parent folder is recorded.
					if (entry.ParentFolders.Count > 0)
					{
						objDoc.Folder = entry.DocumentEntry.ParentFolders[0].Title;
						objDoc.Folderid = entry.DocumentEntry.ParentFolders[0].AbsoluteUri;
					}
				}

				this.GoogleDocumentArray[intCounter] = objDoc;
				intCounter++;
			}
		}

		/// <summary>
		/// Determines the uri google is to work with based on user's demand.
		/// </summary>
		/// <param name="penuViewItems">Input user's choice</param>
		/// <returns>Return the address string</returns>
		private string GetURLString(GoogleService.ViewItems penuViewItems)
		{
			// AllItems and OwnedByMe both use this base address, which lists only the user's own
			// spreadsheets. The other views add a category to it.
			string strURLString = "http://docs.google.com/feeds/default/private/full/-/spreadsheet/mine";
			switch (penuViewItems)
			{
				case ViewItems.OpenedByMe:
					strURLString += "/viewed";
					break;
				case ViewItems.Starred:
					strURLString += "/starred";
					break;
				case ViewItems.Hidden:
					strURLString += "/hidden";
					break;
				case ViewItems.AllItems:
					break;
				case ViewItems.OwnedByMe:
					break;
			}

			return strURLString;
		}
	}
}
