/*
 * Base for directories and streams. It holds the name, the Read and Write flags, the access mode
 * derived from them, and the links to the containing directory and document. A null Parent with a
 * set ParentDocument marks a top-level item, and both null mark a detached one. Setting Name calls
 * Rename, which subclasses override to rename the element in storage.
 */
namespace CompoundDocumentAccess
{
	public class CompoundStructureEntity
	{
		protected string m_Name;
		protected bool m_Read;
		protected bool m_Write;
		/// <summary>
		/// Recomputed by the Read and Write setters; used when opening or creating elements.
		/// </summary>
		protected int m_AccessMode;
		internal CompoundDirectory m_Parent;
		internal CompoundDocument m_ParentDocument;

		internal CompoundStructureEntity()
		{
			m_Name = "";
			m_Parent = null;
			m_ParentDocument = null;
			Read = true;
			Write = true;
		}

		public string Name
		{
			get
			{
				return m_Name;
			}
			set
			{
				Rename(value);
			}
		}
		
		public bool Read
		{
			get
			{
				return m_Read;
			}
			set
			{
				// Read and Write can't both be false: while Write is false, setting Read to false
				// is ignored.
				if (this.m_Write == false && value == false)
				{
					return;
				}
				m_Read = value;
				UpdateAccessMode();
			}
		}

		public bool Write
		{
			get
			{
				return m_Write;
			}
			set
			{
				if (this.m_Read == false && value == false)
				{
					return;
				}
				m_Write = value;
				UpdateAccessMode();
			}
		}
		
		public CompoundDirectory Parent
		{
			get
			{
				return m_Parent;
			}
		}
		
		public CompoundDocument ParentDocument
		{
			get
			{
				return m_ParentDocument;
			}
		}
		
		/// <summary>
		/// Does nothing here, so setting Name has no effect unless a subclass overrides this.
		/// </summary>
		protected virtual void Rename(string Name)
		{

		}
		
		private void UpdateAccessMode()
		{
			m_AccessMode = APIImports.STGM_SHARE_EXCLUSIVE;
			if (m_Read == true && m_Write == false)
			{
				m_AccessMode = m_AccessMode | APIImports.STGM_ACCESS_READ;
			}
			else if (m_Read == false && m_Write == true)
			{
				m_AccessMode = m_AccessMode | APIImports.STGM_ACCESS_WRITE;
			}
			else if (m_Read == true && m_Write == true)
			{
				m_AccessMode = m_AccessMode | APIImports.STGM_ACCESS_READWRITE;
			}
		}
		
		/// <summary>
		/// Destroys this element in its containing storage and commits; a detached item is left
		/// alone. Wrappers and collections aren't updated here.
		/// </summary>
		public void Remove()
		{
			if (Parent != null)
			{
				APIImports.IStorage parentStorage = Parent.Storage;
				parentStorage.DestroyElement(Name);
				parentStorage.Commit((int)APIImports.STGC.STGC_DEFAULT);
				return;
			}
			else if (ParentDocument != null)
			{
				APIImports.IStorage parentStorage = ParentDocument.Document;
				parentStorage.DestroyElement(Name);
				parentStorage.Commit((int)APIImports.STGC.STGC_DEFAULT);
				return;
			}
		}
	}
}
