/*
 * Supports catalog entry detail pages. It finds a display template's path by name in the database,
 * passes an entry code into a context-aware user control, and picks the SEO row that matches a
 * language. The data loader, connection string and application id come in through the second
 * constructor, so the stored-procedure call can be replaced. The parameterless constructor wires
 * in DataService.LoadDataSet, the application database connection and the current application id.
 * The two static helpers use no instance state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web.UI;
using EPiServer.Business.Commerce;
using EPiServer.Core;
using EPiServer.Web;
using EPiServer.Web.Hosting;
using Mediachase.Commerce.Catalog.Dto;
using Mediachase.Commerce.Catalog.Managers;
using Mediachase.Commerce.Core;
using Mediachase.Commerce.Engine;
using Mediachase.Data.Provider;

namespace EPiServer.Business.WineStore.Controllers
{
    public class DetailPageRenderController
    {
        /// <summary>
        /// Runs a DataCommand and returns the result holding the filled DataSet. GetTemplatePath
        /// calls it once per lookup.
        /// </summary>
        private Func<DataCommand, DataResult> _loadDataSet;
        private string _connectionString;
        private Guid _applicationID;

        public DetailPageRenderController()
            :this(DataService.LoadDataSet, CoreConfiguration.Instance.Connection.AppDatabase, AppContext.Current.ApplicationId)
        {}

        public DetailPageRenderController(Func<DataCommand, DataResult> loadDataSet, string connectionString, Guid applicationId)
        {
            _loadDataSet = loadDataSet;
            _connectionString = connectionString;
            _applicationID = applicationId;
        }

        /// <summary>
        /// Controls that do not implement IContextUserControl are silently ignored. Others receive
        /// a dictionary holding the code under the key "Code".
        /// </summary>
        public static void LoadContextToControl(Control ctrl, string code)
		{
			IContextUserControl contextCtrl = ctrl as IContextUserControl;
			if (contextCtrl != null)
			{
				IDictionary dict = new ListDictionary();
				dict["Code"] = code;
				contextCtrl.LoadContext(dict);
			}
		}

        /// <summary>
        /// Returns null for a null or empty name. Otherwise it returns the Path of the first row
        /// whose Name matches case-insensitively and whose TemplateType is "entry", or an empty
        /// string when no row matches. For example, "WineDetail" matches a row named "winedetail"
        /// of type "Entry".
        /// </summary>
        public string GetTemplatePath(string templateName)
        {
            if (string.IsNullOrEmpty(templateName))
            {
                return null;
            }

            using (DataSet data = new DataSet())
            {
                data.DataSetName = "DisplayTemplates";
                data.Locale = CultureInfo.InstalledUICulture;

                // A fixed TemplateId of 0 is sent. The match by name and template type is done in
                // the loop below, not in the stored procedure.
                var command = new DataCommand
                {
                    ConnectionString = _connectionString,
                    CommandText = "[cms_TemplatesLoadById]",
                    CommandType = CommandType.StoredProcedure,
                    Parameters = new DataParameters
                                     {
                                         new DataParameter("ApplicationId", _applicationID, DataParameterType.UniqueIdentifier),
                                         new DataParameter("TemplateId", 0, DataParameterType.Int)
                                     },
                    DataSet = data
                };

                var result = _loadDataSet(command);
                // Only the first table of the returned DataSet is read.
                foreach (DataRow row in result.DataSet.Tables[0].Rows)
                {
                    if (templateName.Equals(row["Name"].ToString(), StringComparison.OrdinalIgnoreCase) &&
                        "entry".Equals(row["TemplateType"].ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        return row["Path"] == null ? string.Empty : row["Path"].ToString();
                    }
                }

                return string.Empty;
            }
        }
        
        /// <summary>
        /// Returns null for a null entry, or when no SEO row's LanguageCode equals languageBranch
        /// ignoring case; otherwise it returns the first matching row.
        /// </summary>
        public static CatalogEntryDto.CatalogItemSeoRow GetSearchItemByCurrentLanguage(CatalogEntryDto entry, string languageBranch)
        {
            if (entry == null)
            {
                return null;
            }

            return entry.CatalogItemSeo.FirstOrDefault(item => item.LanguageCode.Equals(languageBranch, StringComparison.OrdinalIgnoreCase));
        }
    }
}
