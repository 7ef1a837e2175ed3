using System;
using System.Configuration;
using System.Web;

namespace dalbenor.Tools.Dictionary
{
    /// <summary>
    /// The application server's dictionary (category, symbol, description), kept in the
    /// application cache; subsets of it are bound to the pages' radio button lists.
    /// </summary>
    public class CustomDictionary
    {
        private const string sCacheKey = "Dictionary";
        protected readonly DictionaryDataset _dsDictionary;

        protected CustomDictionary()
        {
            _dsDictionary = (DictionaryDataset)HttpContext.Current.Cache[sCacheKey];
            if (_dsDictionary == null)
            {
                Dalbenor.Remoting.NetctwValid server = new Dalbenor.Remoting.NetctwValid();
                server.INIPath = ConfigurationManager.AppSettings["strINIPath"];
                string sXml = server.GetDictionaryXml();
                if (sXml == "")
                {
                    throw new ApplicationException(server.LastErrorMessage);
                }
                _dsDictionary = (DictionaryDataset)Tools.FillDataSet(sXml, new DictionaryDataset());
                HttpContext.Current.Cache.Insert(sCacheKey, _dsDictionary);
            }
        }

        public static CustomDictionary Instance
        {
            get { return new CustomDictionary(); }
        }

        /// <summary>The entries of a category, in dictionary order.</summary>
        public DictionaryDataset CreateSubsetDataSet(string psCategory)
        {
            return CreateSubsetDataSet(psCategory, null);
        }

        /// <summary>The entries of a category whose symbols are listed (all of them for null).</summary>
        public DictionaryDataset CreateSubsetDataSet(string psCategory, params string[] psSymbols)
        {
            DictionaryDataset ds = new DictionaryDataset();
            foreach (DictionaryDataset.t_dictionaryRow row in _dsDictionary.t_dictionary)
            {
                if (row.DICT_CATEGORY_S == psCategory && (psSymbols == null || Array.IndexOf(psSymbols, row.DICT_SYMBOL_S) >= 0))
                {
                    ds.t_dictionary.ImportRow(row);
                }
            }
            return ds;
        }

        /// <summary>The description of a symbol, "" when the dictionary has none.</summary>
        public string GetDescription(string psCategory, string psSymbol)
        {
            DictionaryDataset ds = CreateSubsetDataSet(psCategory, psSymbol);
            return ds.t_dictionary.Count > 0 ? ds.t_dictionary[0].DICT_DESCRIPTION_S : "";
        }
    }

    public class Dictionary : CustomDictionary
    {
        public static new Dictionary Instance
        {
            get { return new Dictionary(); }
        }
    }
}
