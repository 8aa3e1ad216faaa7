/*
 * Converts objects of type T to and from XML text with one XmlSerializer per T, built once in the
 * static constructor. Output is indented, has an XML declaration and carries no namespace
 * attributes. A deserialization error does not throw: it is logged and a new default T is
 * returned.
 */
using UnityEngine;
using System;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

public static class SerializerHelper<T> where T : new() {
		
	private static XmlSerializer _Serializer;
	private static XmlWriterSettings _XmlSettings;
	private static XmlSerializerNamespaces _Namespaces;
		
	static SerializerHelper () {
		_Namespaces = new XmlSerializerNamespaces();
		// The empty prefix and namespace pair suppresses the default xsi and xsd declarations on
		// the root element.
		_Namespaces.Add( string.Empty, string.Empty );
		_XmlSettings = new XmlWriterSettings() {
			Indent = true,
			OmitXmlDeclaration = false,
			Encoding = Encoding.ASCII
		};
		_Serializer = new XmlSerializer(typeof(T));
	}

	public static string ObjectToXml( T obj ) {
		string text;
		StringWriter textWriter;

		using( textWriter = new StringWriter() )	{
			XmlWriter xmlWriter;

			using( xmlWriter = XmlWriter.Create( textWriter, _XmlSettings ) ) {
				_Serializer.Serialize( xmlWriter, obj, _Namespaces);
			}
			text = textWriter.ToString();
		}

		return text;
	}
	
	public static T XmlToObject( string xml ) {
		T output;

		using( StringReader textReader = new StringReader( xml ) ) {
			using( XmlReader reader = XmlReader.Create( textReader ) ) {
			
				try {
					output = (T)_Serializer.Deserialize( reader );
				} catch(System.Exception e) {
					Debug.Log("ERROR IN LOADED XML FILE: " + e.Message);
					output = new T();
				}
			}
		}

		return output;
	}
}
