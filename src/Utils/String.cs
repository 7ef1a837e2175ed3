namespace dalbenor.Utils
{
    using System;
    using System.Collections;

	/// <summary>
	/// This Class contains general static string functions that have nothing to do with databases and also has no length limitations.
	/// </summary>
	public class String
	{
		/// <summary>
		/// Gets the value from an extra field in the format "tag1:value1;tag2:value2" 
		/// </summary>	
		public static string GetInfoFromExtra(string sExtra,string Info)
		{
			Hashtable hashTable = new Hashtable();
			// Every pair is parsed on its own. Example: "a:1;b:2;c:3" gives a="1", b="2" and c="3".
			string [] aTagValues = sExtra.Split(new char [] {';'} , StringSplitOptions.RemoveEmptyEntries);
			foreach (string tagValue in aTagValues)
			{
				string [] aTagValue = tagValue.Split(new char [] {':'} , 2);
				// An entry without ':' is skipped, and a repeated tag throws on Add; a missing tag
				// makes the method return null.
				if (aTagValue.Length == 2)
				{
					hashTable.Add(aTagValue[0],aTagValue[1]);
				}
			}
			return (string)hashTable[Info];
		}
	}
}
