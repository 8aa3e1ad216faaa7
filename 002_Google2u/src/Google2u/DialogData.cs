/*
 * Holds a fixed table of dialog strings, each with a main text and a Spanish text, built in code
 * and exposed through a single lazily created instance. Dialog fills Rows in its private
 * constructor in the same order as the rowIds enum, so an enum value cast to int is also the list
 * index. Callers look rows up by enum value or by enum name, and each DialogRow then gives back
 * its two texts by column position or by column name.
 */
namespace Google2u {
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	

	
		[System.Serializable] 
		public class DialogRow : IGoogle2uRow  
			{

				public string _Text;
				public string _TextSpanish;

				/// <summary>
				/// Both texts are trimmed, and a null argument makes Trim throw. The ID parameter
				/// is not stored, so a row's identity is only its position in Dialog.Rows.
				/// </summary>
				public DialogRow(string __GOOGLEFU_ID, string __Text, string __TextSpanish)
				{
						this._Text = __Text.Trim();
						this._TextSpanish = __TextSpanish.Trim();
						 
		
		

				} //end DialogRow constructor
		
		
				/// <summary>
				/// The column count matches the two cases in GetStringDataByIndex, so only indexes
				/// 0 and 1 return data.
				/// </summary>
				public int Length
				{
					get{
						return 2;
					}
				}
		
				public string this[int i]
				{
						get{
								return GetStringDataByIndex(i);
						}
				}
		
				/// <summary>
				/// Index 0 gives _Text and index 1 gives _TextSpanish. Any other index, negative
				/// ones included, falls through the switch and returns an empty string instead of
				/// throwing.
				/// </summary>
				public string GetStringDataByIndex(int index)
				{
						string ret = String.Empty;
						switch(index)
						{
							case 0: ret = this._Text.ToString();
							break;
							case 1: ret = this._TextSpanish.ToString();
							break;
						}
						return ret;
				}
				/// <summary>
				/// Column names must match exactly, case included, and an unknown name returns an
				/// empty string.
				/// </summary>
				public string GetStringData(string colID)
				{
						string ret = String.Empty;
						switch(colID)
						{
							case "Text": ret = this._Text.ToString();
							break;
							case "TextSpanish": ret = this._TextSpanish.ToString();
							break;
						}
						return ret;
				}
		
		
				public override string ToString()
				{
					string ret = string.Empty;
						ret = ret + "{Text : " + (this._Text.ToString()) + "} ";
						ret = ret + "{TextSpanish : " + (this._TextSpanish.ToString()) + "} ";
						
					

					return ret;
				}


			} //end DialogRow class



	public sealed class Dialog : IGoogle2uDB  
	{

		#region DATABASE_DECLRATIONS 


		/// <summary>
		/// The order must match the Rows.Add calls in the constructor: NONE is 0, MSG_TEST is 1 and
		/// MSG_TEST2 is 2, and these numbers are used directly as list indexes.
		/// </summary>
		public enum rowIds
		{
			NONE,MSG_TEST,MSG_TEST2, 
		}
		
		
		/// <summary>
		/// The static constructor stops the runtime from initialising instance early. As a result,
		/// the Dialog and its rows are built on the first read of Instance and only once.
		/// </summary>
		private class NestedDialog
		{
			static NestedDialog() { }
			internal static readonly Dialog instance = new Dialog();
		}
		
		
		
		public static Dialog Instance {get{return NestedDialog.instance;}}
		
		
		//sequential list of indexable rows, you specify the ID so you could randomly access them
		//or cycle through them
		public System.Collections.Generic.List<DialogRow> Rows = new System.Collections.Generic.List<DialogRow>();
		
		public string[] rowNames = new string[] {"NONE","MSG_TEST","MSG_TEST2"};
		
		
		/// <summary>
		/// Enum.Parse turns the name into its enum value, so "MSG_TEST" becomes 1 and returns
		/// Rows[1]. The match is case-sensitive, and an unknown name throws ArgumentException,
		/// which is logged and yields null.
		/// </summary>
		public IGoogle2uRow GetGenRow(string in_RowString)
		{
            IGoogle2uRow row = null;
			try
            {
                row = Rows[(int)rowIds.Parse(typeof(rowIds), in_RowString)];
            }
            catch(ArgumentException)
            {
                Debug.LogError(in_RowString+ " is not a member of the rowIds enumeration.");
            }
            return row;
		} //end GetRow
		
		/// <summary>
		/// The enum is cast straight to a list index, which relies on rowIds and Rows staying in
		/// step.
		/// </summary>
		public IGoogle2uRow GetGenRow(rowIds in_RowID)
		{
            IGoogle2uRow row = null;
            try
            {
                row = Rows[(int)in_RowID];
            }
            catch(System.Collections.Generic.KeyNotFoundException e)
            {
                Debug.LogError(in_RowID + " not found: " + e.Message);
            }
            return row;
		} //end GetRow
		
		/// <summary>
		/// This does the same index lookup as the IGoogle2uRow overload but returns the concrete
		/// DialogRow type.
		/// </summary>
		public DialogRow GetRow(rowIds in_RowID)
		{
            DialogRow row = null;
            try
            {
                row = Rows[(int)in_RowID];
            }
            catch(System.Collections.Generic.KeyNotFoundException e)
            {
                Debug.LogError(in_RowID + " not found: " + e.Message);
            }
            return row;
		} //end GetRow
		
		public DialogRow GetRow(string in_RowString)
		{
            DialogRow row = null;
			try
            {
                row = Rows[(int)rowIds.Parse(typeof(rowIds), in_RowString)];
            }
            catch(ArgumentException)
            {
                Debug.LogError(in_RowString+ " is not a member of the rowIds enumeration.");
            }
            return row;
		} //end GetRow
		
		
		/// <summary>
		/// The constructor is private, so Instance is the only way to reach the table. The NONE row
		/// at index 0 holds two empty strings.
		/// </summary>
		private Dialog() 
		{
			Rows.Add(  new DialogRow("NONE", String.Empty,String.Empty )  );
			Rows.Add(  new DialogRow("MSG_TEST", "Hey this is a test message","Hola. This is a test message" )  );
			Rows.Add(  new DialogRow("MSG_TEST2", "Bite my shinny metal Azz","Bite my shiny metal SPANISH Azz" )  );
		}
		
		#endregion		
		
		


	} //end Dialog class
	
} //end of namespace
