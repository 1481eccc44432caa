#region	Using Directives

using System;
using System.Drawing;
using System.Resources;
using System.Reflection;
using System.Windows.Forms;

using TalbeRa.Component;

#endregion

namespace TalbeRa.Component.Dialogs {

	/// <summary>
	/// Definition of style for the dialogs: <see cref="MsgBox"/>, <see cref="FormLogin"/>, <see cref="FormRegistration"/> and <see cref="FormDownload"/>
	/// </summary>
	public class Style : ICloneable {

		#region	Fields

		private Size			_Space;

		private int				_MinWidth;
		private int				_MaxWidth;

		private Size			_ButtonSize;
		private Size			_ImageSize;

		private Color			_PrimaryBackColor;
		private Color?			_SecondaryBackColor;
		private Color			_ForeColor;
		private Color			_ForeErrorColor;

		private string			_Prefix;

		private bool			_GraphicsButton;

		private Font			_SelectedFont;

		private ResourceManager	_ResManager;


		#endregion

		#region	Properties

		/// <summary>
		/// Resource manager
		/// </summary>
		public ResourceManager ResManager { get { return _ResManager; } private set { _ResManager = value; } }

		/// <summary>
		/// Space between controls
		/// </summary>
		public Size Space {
			get { return _Space; }
			set { _Space = value; }
		}

		/// <summary>
		/// Minimum width for a <see cref="MsgBox"/> window, and the width of <see cref="FormDownload"/>
		/// </summary>
		public int MinWidth {
			get { return _MinWidth; }
			set { _MinWidth = value; }
		}

		/// <summary>
		/// Maximum width for a <see cref="MsgBox"/> window
		/// </summary>
		public int MaxWidth {
			get { return _MaxWidth; }
			set { _MaxWidth = value; }
		}

		/// <summary>
		/// Size of buttons
		/// </summary>
		public Size ButtonSize {
			get { return _ButtonSize; }
			set { _ButtonSize = value; }
		}

		/// <summary>
		/// Size of button graphics
		/// </summary>
		public Size ImageSize {
			get { return _ImageSize; }
			set { _ImageSize = value; }
		}

		/// <summary>
		/// Color for background
		/// </summary>
		public Color PrimaryBackColor {
			get { return _PrimaryBackColor; }
			set { _PrimaryBackColor = value; }
		}

		/// <summary>
		/// Secondary color for background (primary color when not set)
		/// </summary>
		public Color SecondaryBackColor {
			// An unset secondary colour always follows the current primary colour, including
			// changes made after construction.
			get { return _SecondaryBackColor.HasValue ? _SecondaryBackColor.Value : PrimaryBackColor; }
			set { _SecondaryBackColor = value; }
		}

		/// <summary>
		/// Color for foreground
		/// </summary>
		public Color ForeColor {
			get { return _ForeColor; }
			set { _ForeColor = value; }
		}

		/// <summary>
		/// Color for foreground (for error messages)
		/// </summary>
		public Color ForeErrorColor {
			get { return _ForeErrorColor; }
			set { _ForeErrorColor = value; }
		}

		/// <summary>
		/// Prefix for this definition
		/// </summary>
		public string Prefix {
			get { return _Prefix; }
			set { _Prefix = value; }
		}

		/// <summary>
		/// Determine if buttons use graphical element
		/// </summary>
		public bool GraphicsButton {
			get { return _GraphicsButton; }
			set { _GraphicsButton = value; }
		}

		public Font SelectedFont {
			get { return _SelectedFont; }
			set { _SelectedFont = value; }
		}

		#endregion

		#region	Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Style"/> class
		/// </summary>
		public Style() {
			MaxWidth			= 800;
			MinWidth			= 260;
			Space				= new Size(15, 15);

			PrimaryBackColor	= SystemColors.Control;
			// Null means "use the primary colour" and is distinct from any real colour.
			_SecondaryBackColor = null;

			ForeColor			= SystemColors.ControlText;
			ForeErrorColor		= Color.Red;

			Prefix				= "";

			GraphicsButton		= false;
			// Size.Empty is the default for buttons and images until a caller sets them.
			ButtonSize			= Size.Empty;
			ImageSize			= Size.Empty;

			SelectedFont		= Control.DefaultFont;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Style"/> class
		/// </summary>
		public Style(ResourceManager	rManager)
			: this() {

			_ResManager = rManager;
			// A style built with a resource manager gets a non-empty image size, while the
			// parameterless constructor leaves ImageSize as Size.Empty.
			ImageSize = new Size(72, 68);
		}

		#endregion

		#region	Methods

		/// <summary>
		/// Copies every instance property by reflection, including ResManager through its private
		/// setter, so the new style always shares the same resource manager, font and other
		/// reference values with this one.
		/// </summary>
		public object Clone() {
			Style st = new Style();

			// Reading SecondaryBackColor when it is unset returns the primary colour, so the copy
			// ends up with an explicit secondary colour that no longer follows later changes to
			// PrimaryBackColor.
			PropertyInfo[] properties = GetType().GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			foreach (PropertyInfo propInfo in properties) {
				propInfo.SetValue(st, propInfo.GetValue(this, null), null);
			}

			return st;
		}

		/// <summary>
		/// Get the image from resource otherwise #null if resource keyname doesn't exist
		/// </summary>
		public Image GetImageResource(string imageName) {
			if (ResManager != null && ResourceExist(imageName)) {
				// A resource that exists but is not an Image comes back as null, the same result
				// as a missing name.
				return ResManager.GetObject(imageName) as Image;
			}

			return null;
		}

		/// <summary>
		/// Get the icon from resource otherwise #null if resource keyname doesn't exist
		/// </summary>
		public Icon GetIconResource(string iconName) {
			if (ResManager != null && ResourceExist(iconName)) {
				// A resource that exists but is not an Icon comes back as null, the same result as
				// a missing name.
				return ResManager.GetObject(iconName) as Icon;
			}

			return null;
		}

		/// <summary>
		/// Indicate if the resource exist in resource
		/// </summary>
		public bool ResourceExist(string resourceName) {
			// With no resource manager this reports false instead of throwing, so a lookup loads
			// the object once here and again in the caller.
			return (ResManager == null ? false : ResManager.GetObject(resourceName) != null);
		}

		#endregion
	}
}
