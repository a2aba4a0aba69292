/*
 * Serializable holder for one named setting: its name, display text, value of any type, visibility
 * flag, category and its own collection of additional properties. Each setter stores the new value
 * and then calls the PropertyChanged handlers with the name of the property that was set. Handlers
 * are called even when the new value equals the old one. The handler list is not serialized, so a
 * deserialized copy starts with no subscribers.
 */
using System;
using System.Windows.Forms;

namespace CompoundDocumentExport
{
	[Serializable]
	public class Property
	{
		public delegate void PropertyChangedDelegate(string Identifier);
		/// <summary>
		/// Subscribers are kept out of serialization, so handler targets are neither written nor
		/// required to be serializable.
		/// </summary>
		[NonSerialized] private PropertyChangedDelegate m_PropertyChanged;

		public Property()
		{
			m_Name = "";
			m_DisplayText = "";
			m_Value = null;
			m_Visible = false;
			// The parameterless constructor puts an unset category under "Undefined" instead of an
			// empty string.
			m_Category = "Undefined";
			// Each instance gets its own collection, so two properties never share additional
			// entries.
			m_AdditionalProperties = new AdditionalPropertyCollection();
		}

		public Property (string Name, string DisplayText, object Value, bool Visible, string Category)
		{
			m_Name = Name;
			m_DisplayText = DisplayText;
			m_Value = Value;
			m_Visible = Visible;
			m_Category = Category;
			m_AdditionalProperties = new AdditionalPropertyCollection();
		}

		private string m_Name;
		private string m_DisplayText;
		private object m_Value;
		private bool m_Visible;
		private string m_Category;
		private AdditionalPropertyCollection m_AdditionalProperties;

		/// <summary>
		/// Custom accessors send subscriptions to the non-serialized field above, which the setters
		/// invoke directly.
		/// </summary>
		public event PropertyChangedDelegate PropertyChanged
		{
			add
			{
				m_PropertyChanged += value;
			}
			remove
			{
				m_PropertyChanged -= value;
			}
		}

		public string Name
		{
			set
			{
				m_Name = value;
				if(m_PropertyChanged != null)
				{
					m_PropertyChanged("Name");
				}
			}

			get
			{
				return m_Name;
			}
		}

		public string DisplayText
		{
			set
			{
				m_DisplayText = value;
				if(m_PropertyChanged != null)
				{
					m_PropertyChanged("DisplayText");
				}
			}
			get
			{
				return m_DisplayText;
			}
		}

		public object Value
		{
			set
			{
				// Stored before notifying, so handlers that read Value get the new object.
				m_Value = value;
				if(m_PropertyChanged != null)
				{
					m_PropertyChanged("Value");
				}
			}

			get
			{
				return m_Value;
			}
		}

		public bool Visible
		{
			set
			{
				m_Visible = value;
				if(m_PropertyChanged != null)
				{
					m_PropertyChanged("Visible");
				}
			}

			get
			{
				return m_Visible;
			}
		}

		public string Category
		{
			set
			{
				m_Category = value;
				if(m_PropertyChanged != null)
				{
					m_PropertyChanged("Category");
				}
			}

			get
			{
				return m_Category;
			}
		}

		public AdditionalPropertyCollection AdditionalProperties
		{
			set
			{
				// Only replacing the whole collection notifies; changes made inside the collection
				// raise nothing here.
				m_AdditionalProperties = value;
				if(m_PropertyChanged != null)
				{
					m_PropertyChanged("AdditionalProperties");
				}
			}

			get
			{
				return m_AdditionalProperties;
			}
		}
	}
}
