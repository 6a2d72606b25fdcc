using System;
using System.Xml;

namespace Renlerix
{
	/// <summary>
	/// Summary description for ParameterCollectionFactory.
	/// </summary>
	public class ParameterCollectionFactory
	{
		/// <summary>
		/// Matches Param elements under any descendant Parameters element, not only direct
		/// children.
		/// </summary>
		const	string		ParamPath = "descendant::Parameters/Param";
		const	string		ParamIDName = "paramID";
		const	string		ParamValueName = "Value";
		
		/// <summary>
		/// Constructor
		/// </summary>
		public	ParameterCollectionFactory()
		{
		}

		/// <summary>
		/// Create a collection from the given xml respesentation
		/// </summary>
		/// <param name="theParamsAsXml">xml representation list</param>
		/// <returns>new collection</returns>
		public	ParameterCollection	CreateCollection( string	theParamsAsXml )
		{
			XmlDocument	theDoc = new XmlDocument();
			// No resolver is used, so external entities and DTDs are never fetched while loading.
			theDoc.XmlResolver = null;
			// Malformed XML throws XmlException to the caller.
			theDoc.LoadXml( theParamsAsXml );

			return CreateCollection( theDoc );
		}
		
		/// <summary>
		/// Create a collection from the given node
		/// </summary>
		/// <param name="theParameterNode">root param node</param>
		/// <returns>New collection</returns>
		public	ParameterCollection		CreateCollection( XmlNode	theParameterNode )
		{
			ParameterCollection	newCollection = new ParameterCollection();
			
			if ( theParameterNode == null )
				return newCollection;

			// Get the params
			XmlNodeList	nodeList = theParameterNode.SelectNodes( ParamPath );

			// Add each one after its produced
			Parameter	theParam;
			foreach ( XmlNode node in nodeList )
			{
				theParam = CreateParam( node );
				if ( theParam != null )
				{
					// Failures while adding are swallowed, so one bad parameter does not abort the
					// rest.
					try
					{
						newCollection.AddParameter( theParam );
					}
					catch( Exception e )
					{
					}
				}
			}
            return newCollection;
		}

		/// <summary>
		/// Method to produce an individual param
		/// </summary>
		/// <param name="theParameterNode">Node representing the param</param>
		/// <returns>New parameter</returns>
		public	Parameter	CreateParam( XmlNode theParameterNode )
		{
			// Get the id
			Parameter	theParam = new Parameter();
			// A Param without a paramID attribute throws NullReferenceException, which ends the
			// whole collection build.
			theParam.ID = theParameterNode.Attributes[ ParamIDName ].Value;

			// The value keeps the raw inner markup, including child elements and entity escapes.
			theParam.Value = theParameterNode.InnerXml;

			return theParam;
		}
	}
}
