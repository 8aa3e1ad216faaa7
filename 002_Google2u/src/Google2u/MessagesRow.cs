/*
 * Defines one row of a message table whose cells arrive as strings and are turned into typed
 * fields: a text, a boolean flag, a float response time and the ID of the next message. Conversion
 * happens once, in the constructor. After that the row hands values back as strings, by column
 * position or by column name, so generic code can read any row through IGoogle2uRow.
 */
namespace Google2u {
	using System;
	using UnityEngine;
	using System.Globalization;
	

	
		[System.Serializable] 
		public class MessagesRow : IGoogle2uRow  
			{

				public string _Text;
				public bool _IsMira;
				public float _ResponseTime;
				public string _NextMessageID;

				/// <summary>
				/// A failed conversion is logged and leaves the field at its default, so an
				/// unreadable _IsMira stays false and an unreadable _ResponseTime stays 0. Calling
				/// Trim on a null text or next-ID argument throws.
				/// </summary>
				public MessagesRow(string __GOOGLEFU_ID, string __Text, string __IsMira, string __ResponseTime, string __NextMessageID)
				{
						this._Text = __Text.Trim();
						bool _IsMiraTemp = false;
						if( Boolean.TryParse( __IsMira,out _IsMiraTemp) )
						{
							this._IsMira = _IsMiraTemp;
						}
						else
						{
							Debug.LogError("Failed To Convert _IsMira string: "+__IsMira+" to bool");	
						}
						float _ResponseTimeTemp = default(float);
						// With the invariant culture, "1.5" parses as 1.5 whatever the machine's
						// locale. NumberStyles.Any also accepts surrounding whitespace, thousands
						// separators, exponents and a currency symbol.
						if( Single.TryParse(__ResponseTime,
                            NumberStyles.Any,
                            CultureInfo.InvariantCulture, out _ResponseTimeTemp) )
						{
							this._ResponseTime = _ResponseTimeTemp;
						}
						else
						{
							Debug.LogError("Failed To Convert _ResponseTime string: "+__ResponseTime+" to float");	
						}
						this._NextMessageID = __NextMessageID.Trim();
    					 
		
		

				} //end MessagesRow constructor
		
		
				/// <summary>
				/// The four columns match cases 0 to 3 in GetStringDataByIndex.
				/// </summary>
				public int Length
				{
					get{
						return 4;
					}
				}
		
				public string this[int i]
				{
						get{
								return GetStringDataByIndex(i);
						}
				}
		
				/// <summary>
				/// An out-of-range index returns an empty string. The bool and float fields come
				/// back through their own ToString.
				/// </summary>
				public string GetStringDataByIndex(int index)
				{
						string ret = String.Empty;
						switch(index)
						{
							case 0: ret = this._Text.ToString();
							break;
							case 1: ret = this._IsMira.ToString();
							break;
							case 2: ret = this._ResponseTime.ToString();
							break;
							case 3: ret = this._NextMessageID.ToString();
							break;
						}
						return ret;
				}
				/// <summary>
				/// Column names are case-sensitive and have no leading underscore, and an unknown
				/// name returns an empty string.
				/// </summary>
				public string GetStringData(string colID)
				{
						string ret = String.Empty;
						switch(colID)
						{
							case "Text": ret = this._Text.ToString();
							break;
							case "IsMira": ret = this._IsMira.ToString();
							break;
							case "ResponseTime": ret = this._ResponseTime.ToString();
							break;
							case "NextMessageID": ret = this._NextMessageID.ToString();
							break;
						}
						return ret;
				}
		
		
				public override string ToString()
				{
					string ret = string.Empty;
						ret = ret + "{Text : " + (this._Text.ToString()) + "} ";
						ret = ret + "{IsMira : " + this._IsMira.ToString() + "} ";
						ret = ret + "{ResponseTime : " + this._ResponseTime.ToString() + "} ";
						ret = ret + "{NextMessageID : " + (this._NextMessageID.ToString()) + "} ";
						
					

					return ret;
				}


			} //end MessagesRow class


} //end of namespace
