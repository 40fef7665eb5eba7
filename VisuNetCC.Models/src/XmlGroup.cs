/*
 * Represents one node of a group hierarchy, linked to its parent through ParentGroupId, and
 * serializes itself as four attributes formatted with the invariant culture. Id can only be set by
 * the constructor or while reading XML.
 */
using DevExpress.Mvvm;
using System;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace VisuNetCC.Models
{
	[Serializable]
	[Obsolete("Replaced by the DB and EF concept.")]
	public class XmlGroup : BindableBase, IXmlSerializable
	{        
		private string _name;
		private string _description;
		private int _parentGroupId;

		/// <summary>
		/// Builds a fresh instance on every access, with Id 0 and an empty name, so a caller can
		/// modify it without affecting other callers.
		/// </summary>
		public static XmlGroup EmptyGroup
		{
			get
			{
				return new XmlGroup
				{
					Id = 0,
					Name = string.Empty
				};
			}
		}

		public XmlGroup()
		{
		}

		public XmlGroup(int id)
		{
			Id = id;
		}

		public int Id
		{
			get;
			private set;
		}

		public string Name
		{
			get => _name;
			set
			{
				if (_name != value)
					SetProperty(ref _name, value, () => Name);
			}
		}

		public string Description
		{
			get => _description;
			set
			{
				if (_description != value)
					SetProperty(ref _description, value, () => Description);
			}
		}

		public int ParentGroupId
		{
			get { return _parentGroupId; }
			set
			{
				if (_parentGroupId != value)
					SetProperty(ref _parentGroupId, value, () => ParentGroupId);
			}
		}

		public XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			if (reader.MoveToContent() == XmlNodeType.Element && reader.LocalName == GetType().Name)
			{
				// Id is required: int.Parse throws when the attribute is missing or not numeric.
				// The invariant culture keeps parsing the same as the invariant-culture formatting
				// in WriteXml.
				Id = int.Parse(reader["Id"], CultureInfo.InvariantCulture);
				Name = reader["Name"];
				Description = reader["Description"];
				string parentGroupIdStr = reader["ParentGroupId"];
				// ParentGroupId is optional and stays 0 when the attribute is absent.
				if (parentGroupIdStr != null)
				{
					ParentGroupId = int.Parse(parentGroupIdStr, CultureInfo.InvariantCulture);
				}

				// Moves the reader past this element once its attributes have been read.
				reader.Read();
			}
		}

		public void WriteXml(XmlWriter writer)
		{
			writer.WriteAttributeString("Id", Id.ToString(CultureInfo.InvariantCulture));
			writer.WriteAttributeString("Name", Name);
			writer.WriteAttributeString("Description", Description);
			writer.WriteAttributeString("ParentGroupId", ParentGroupId.ToString(CultureInfo.InvariantCulture));
		}
	}
}
