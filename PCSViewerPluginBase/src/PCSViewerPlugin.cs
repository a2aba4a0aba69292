using System;
using CompoundDocumentExport;
using System.Windows.Forms;
using System.IO;

namespace PCSViewerPluginBase
{
	/// <summary>
	/// Abstract base for add-ons. Subclasses must supply Name, Description and Version. The hooks
	/// default to allowing open and exit, so an add-on overrides only what it needs.
	/// </summary>
	public abstract class PCSViewerPlugin: IPCSViewerPlugin
	{
		/// <summary>
		/// Starts with no parent, a fresh empty menu item and active. A parent is only set through
		/// OnConnect or the Parent setter, both of which go through SetParent's checks.
		/// </summary>
		public PCSViewerPlugin()
		{
			m_Parent = null;
			m_MenuItem = new MenuItem();
			m_IsActive = true;
		}

        #region delegates

        /// <summary>
        /// Delegate for adding a menu to the list of menus that gets
        /// processed after the activation / deactivation finished.
        /// </summary>
        protected delegate void IsActiveChangedDelegate();
        /// <summary>
        /// Gets raised when the Active State of the PCSViewerPlugin gets changed.
        /// </summary>
        protected event IsActiveChangedDelegate IsActiveChanged;
        #endregion

        #region properties

        /// <summary>
        /// Gets a value determining the name of the Plugin.
        /// </summary>
        public abstract string Name { get; }

        /// <summary>
        /// Gets a value determining the description of the Plugin.
        /// </summary>
        public abstract string Description{ get; }

        /// <summary>
        /// Gets a value determining the version of the plugin.
        /// </summary>
        public abstract string Version{ get; }

        /// <summary>
        /// Gets or sets a value determining if this PCSViewerPlugin is Active, that means if the
        /// Plugin will receive the events listed in IPCSViewerPlugin.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return m_IsActive;
            }
            set
            {
                // The field is stored before the event fires, so handlers read the new value. The
                // event fires on every set, even when the value is unchanged.
                m_IsActive = value;
                if (IsActiveChanged != null)
                    IsActiveChanged();
            }
        }

        /// <summary>
        /// Gets the <see cref="MenuItem"/> object that is the main menu entry for the Plugin.
        /// </summary>
        public MenuItem MenuEntry
        {
            get
            {
                return m_MenuItem;
            }
        }

        #endregion

        #region interface functions

        /// <summary>
        /// Called by PCSViewer when a new plugin gets connected.
        /// </summary>
        /// <param name="Parent"> A reference to the PCSViewer MDI form.</param>
        public virtual void OnConnect(IPCSViewer Parent)
        {
            // SetParent throws ApplicationException for a null or non-MDI parent, so connecting
            // fails in those cases and no parent is stored.
            SetParent(Parent);
        }
        
        /// <summary>
        /// Called by PCSViewer when a new file is opened in the PCSViewer.
        /// </summary>
        /// <param name="File"> A reference to the opened file.</param>
        public virtual bool OnOpen(ExportDocument Document)
        {
            // The default returns true. Overrides that need nothing on open can rely on it.
            return true;
        }

        /// <summary>
        /// Called by PCSViewer before a file is closed.
        /// </summary>
        /// <param name="File"> A reference to the file that gets closed. </param>
        public virtual void OnClose(ExportDocument Document)
        {
        }

        /// <summary>
        /// Called before the application gets closed. This way the plugin may stop this.
        /// </summary>
        /// <returns> True to let the application close, false to prevent this. </returns>
        public virtual bool OnExit()
        {
            // The default returns true, so an add-on that does not override this never blocks the
            // exit.
            return true;
        }

        #endregion


        #region protected properties

        /// <summary>
        /// Gets a reference to the Parent object. This is the MDI Container Form
        /// of the PCSsViewer application.
        /// </summary>
        protected virtual IPCSViewer Parent
        {
            get
            {
                return m_Parent;
            }
            set
            {
                SetParent(value);
            }
        }

        /// <summary>
        /// Gets a reference to the MDIContainer Form of the PCSViewerApplication. This is a
        /// shortcut to Parent.MDIContainer.
        /// </summary>
        protected virtual Form MDIContainer
        {
            get
            {
                // The checks short-circuit in this order, so the parent is tested before it is
                // dereferenced. This returns null rather than throwing when there is no parent, no
                // form, or the form is not an MDI container, so callers must check for null.
                if (m_Parent == null || 
                    m_Parent.MDIContainer == null ||
                    m_Parent.MDIContainer.IsMdiContainer == false)
                    return null;
                else
                    return m_Parent.MDIContainer;
            }

        }

        #endregion

		#region protected methods

        /// <summary>
        /// Sets the MDIContainer Form to the specified value.
        /// </summary>
        /// <param name="Parent"> An MDI Container Form. </param>
        protected void SetParent(IPCSViewer Parent)
        {            
            // check if parent is not null
            if (Parent == null)
                throw new ApplicationException("The Parent can not be null.");
            // verify if it's an MDI Container
            if (Parent.MDIContainer.IsMdiContainer == false)
                throw new ApplicationException("The passed Form is no MDI Container.");
            // Assigned only after both checks pass, so a rejected parent leaves the previous one
            // in place.
            m_Parent = Parent;
        }
        
        #endregion

		#region member variables
        
        /// <summary>
        /// MDI Container Form object.
        /// </summary>
		private IPCSViewer m_Parent;
        /// <summary>
        /// <see cref="MenuItem"/> object that is the main menu entry for the Plugin.
        /// </summary>
		private MenuItem m_MenuItem;
        /// <summary>
        /// true if Plugin is active, false if not.
        /// </summary>
		private bool m_IsActive;
		#endregion

    }
}
