/*
 * Holds a named filter with three visibility flags (online, offline, other) and round-trips it
 * through XmlSerializer as four attributes on its own element. The setters raise change
 * notifications through BindableBase so that bound views update.
 */
using DevExpress.Mvvm;
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace VisuNetCC.Models
{
	[Obsolete("Replaced by the DB and EF concept.")]
	public class XmlDynamicGroup : BindableBase, IXmlSerializable
	{
		private string _name;
		private bool _showOnline;
		private bool _showOffline;
		private bool _showOther;

		public XmlDynamicGroup()
		{
		}

		public string Name
		{
			get => _name;
			set
			{
				if (_name != value)
					SetProperty(ref _name, value, "Name");
			}
		}

		public bool ShowOnline
		{
			get => _showOnline;
			set
			{
				if (_showOnline != value)
					SetProperty(ref _showOnline, value, "ShowOnline");
			}
		}

		public bool ShowOffline
		{
			get => _showOffline;
			set
			{
				if (_showOffline != value)
					SetProperty(ref _showOffline, value, "ShowOffline");
			}
		}

		public bool ShowOther
		{
			get => _showOther;
			set
			{
				if (_showOther != value)
					SetProperty(ref _showOther, value, "ShowOther");
			}
		}

		public XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			// Reads only when the reader is on an element named like the runtime type; otherwise
			// the defaults are kept. Each flag attribute is required, because bool.Parse throws
			// when it receives null for a missing one.
			if (reader.MoveToContent() == XmlNodeType.Element && reader.LocalName == GetType().Name)
			{
				Name = reader["Name"];
				ShowOnline = bool.Parse(reader["ShowOnline"]);
				ShowOffline = bool.Parse(reader["ShowOffline"]);
				ShowOther = bool.Parse(reader["ShowOther"]);
			}
		}

		/// <summary>
		/// Writes attributes only. XmlSerializer opens and closes the surrounding element.
		/// </summary>
		public void WriteXml(XmlWriter writer)
		{
			writer.WriteAttributeString("Name", Name);
			writer.WriteAttributeString("ShowOnline", ShowOnline.ToString());
			writer.WriteAttributeString("ShowOffline", ShowOffline.ToString());
			writer.WriteAttributeString("ShowOther", ShowOther.ToString());
		}
	}
}
