/*
 * Seeds a Commerce-backed web site with sample data once, guarded by the persisted
 * IsSampleDataConfigured flag, which Initialize sets and saves only after Process returns. Process
 * resolves the Commerce Manager application name, the EcfSqlConnection connection string and the
 * application id, and stops before writing anything if one is missing. It then upserts two display
 * templates in main_Templates and rebuilds the search index. Next it imports metadata XML files
 * found under ~/Setup, sets the default currency setting and recreates the sample shipping and
 * payment methods. Many steps catch and log their own failures so that later steps still run.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web;
using System.Xml;
using EPiServer.Business.Commerce;
using EPiServer.Core;
using EPiServer.Framework;
using EPiServer.Framework.Initialization;
using log4net;
using Mediachase.BusinessFoundation;
using Mediachase.BusinessFoundation.Configuration;
using Mediachase.BusinessFoundation.Data;
using Mediachase.BusinessFoundation.Data.Meta.Management;
using Mediachase.BusinessFoundation.Data.Meta.Schema;
using Mediachase.BusinessFoundation.Data.Modules;
using Mediachase.Commerce.Catalog;
using Mediachase.Commerce.Core;
using Mediachase.Commerce.Core.Dto;
using Mediachase.Commerce.Core.Managers;
using Mediachase.Commerce.Customization;
using Mediachase.Commerce.Orders.Dto;
using Mediachase.Commerce.Orders.Managers;
using Mediachase.Commerce.Security;
using Mediachase.Data.Provider;
using Mediachase.MetaDataPlus;
using Mediachase.MetaDataPlus.Configurator;
using Mediachase.Search;

namespace EPiServer.Business.WineStore.Initialization
{
    /// <summary>
    /// The attribute makes the initialization engine run this module after
    /// EPiServer.Web.InitializationModule.
    /// </summary>
    [ModuleDependency(typeof(EPiServer.Web.InitializationModule))]
    public class DataInitialization : IInitializableModule
    {
        /// <summary>
        /// One logger per class; every diagnostic from the seeding steps goes through it.
        /// </summary>
        private readonly ILog _logger = LogManager.GetLogger(typeof(DataInitialization));
        /// <summary>
        /// Value that SetDefaultCurrencyCode writes into the DefaultCurrency common setting. The
        /// sample shipping methods set their own Currency from a separate "GBP" literal, so
        /// changing this field does not change them.
        /// </summary>
        private readonly string _defaultCurrencyForSetting = "GBP";

        #region IInitializableModule interface

        /// <summary>
        /// Called by the initialization engine at startup; the seeding runs at most once per site
        /// because of the persisted flag checked below.
        /// </summary>
        public void Initialize(InitializationEngine context)
        {
            // Nothing runs for a null context or for any host type other than a web application,
            // and the flag is left untouched in that case.
            if (context == null || context.HostType != HostType.WebApplication)
            {
                return;
            }

            // The flag is set after Process returns, including when Process returned early on
            // missing configuration, so such a run is not retried. If Process throws, the flag
            // stays false and the whole sequence runs again on the next start.
            if (!SettingFactory.Instance.Setting.IsSampleDataConfigured)
            {
                Process();
                SettingFactory.Instance.Setting.IsSampleDataConfigured = true;
                SettingFactory.Instance.Save();
            }
        }

        /// <summary>
        /// Required by the interface; no preloading is done.
        /// </summary>
        public void Preload(string[] parameters)
        {
        }

        /// <summary>
        /// Nothing is undone on shutdown; the seeded data and the flag stay in place.
        /// </summary>
        public void Uninitialize(InitializationEngine context)
        {
        }

        #endregion
        /// <summary>
        /// Runs the seeding steps in a fixed order. The template upserts, the metadata imports and
        /// SetDefaultCurrencyCode are not wrapped in try blocks, so an exception from them leaves
        /// Process and stops the remaining steps. The index rebuild and the shipping and payment
        /// steps log their errors and continue.
        /// </summary>
        private void Process()
        {
            // The same name is used twice: for the application id lookup and to construct the
            // SearchManager below.
            string catalogApplicationName = CommerceManagerSettings.ApplicationName;
            if (string.IsNullOrEmpty(catalogApplicationName))
            {
                _logger.Debug("Missing configuration for Commerce Manager application name");
                return;
            }

            // Empty when the EcfSqlConnection entry is absent or the configuration cannot be read;
            // see GetCommerceManagerConnectionString.
            string connectionString = GetCommerceManagerConnectionString();

            // The application id is looked up only with a connection string. The check below also
            // catches an empty id that came from a failed lookup.
            Guid catalogApplicationId = string.IsNullOrEmpty(connectionString) ? Guid.Empty : GetApplicationIdByName(catalogApplicationName, connectionString);

            // Both values are needed by AddTemplate, so neither template is written when either
            // one is missing.
            if (string.IsNullOrEmpty(connectionString) || Guid.Empty.Equals(catalogApplicationId))
            {
                _logger.Debug("Missing connection string or ApplicationId for commerce manager");
                return;
            }

            // Add samplestore templates
            AddTemplate(
                connectionString,
                catalogApplicationId,
                "WineTemplate",
                "Wine Template",
                "entry",
                "~/Templates/WineStore/DisplayTemplates/WineDetailTemplate.ascx",
                "en-us");

            // Templates are keyed by Name in AddTemplate, so a rerun updates the WineTemplate and
            // BundleDetailTemplate rows instead of inserting duplicates.
            AddTemplate(
                connectionString,
                catalogApplicationId,
                "BundleDetailTemplate",
                "Bundle Template",
                "entry",
                "~/Templates/WineStore/DisplayTemplates/BundleDetailTemplate.ascx",
                "en-us");
            // A failed rebuild is only logged; the metadata imports and the methods below still
            // run.
            try
            {
                new SearchManager(catalogApplicationName).BuildIndex(true);
            }
            catch (Exception ex)
            {
                _logger.Error("Rebuild catalog index failed.", ex);
            }

            // Virtual paths are mapped through the current request. Without an HttpContext all
            // four imports are skipped, and nothing is logged about it.
            if (HttpContext.Current != null)
            {
                // Only this file goes into the catalog MetaDataPlus context. The next three are
                // Business Foundation models and are merged by ImportBFMetaClass.
                string catalogMetaDataBackupPath = HttpContext.Current.Server.MapPath("~/Setup/MetaDataBackup_Catalog.xml");
                if (File.Exists(catalogMetaDataBackupPath))
                {
                    ImportMetaClass(CatalogContext.MetaDataContext, catalogMetaDataBackupPath);
                }
                else
                {
                    _logger.Error(string.Format(
                            CultureInfo.InvariantCulture, "Import file not found: {0}", catalogMetaDataBackupPath));
                }

                string contactMetaDataBackupPath = HttpContext.Current.Server.MapPath("~/Setup/MetaDataBackup_Contact_Title.xml");
                if (File.Exists(contactMetaDataBackupPath))
                {
                    ImportBFMetaClass(contactMetaDataBackupPath);
                }
                else
                {
                    _logger.Error(string.Format(
                            CultureInfo.InvariantCulture, "Import file not found: {0}", contactMetaDataBackupPath));
                }

                // The navigation item and the cache clearing happen only when the gift card file
                // exists and its import did not throw.
                string giftCardMetaDataBackupPath = HttpContext.Current.Server.MapPath("~/Setup/GiftCard/MetaDataBackup_GiftCard.xml");
                if (File.Exists(giftCardMetaDataBackupPath))
                {
                    ImportBFMetaClass(giftCardMetaDataBackupPath);

                    // Adds a client script entry to the navTabCustomerManagement tab with the
                    // ordering value 10000. Its label is translated at this moment, and it is
                    // guarded by the giftcard list permission key.
                    NavigationManager.AddClientScriptItem(
                        "navTabCustomerManagement",
                        10000,
                        LanguageManager.Instance.Translate("/WineStore/CheckOut/PaymentStep/PaymentCard/GiftCardPlural"),
                        "CSManagementClient.ChangeBafView('GiftCard', 'List');",
                        "businessfoundation:giftcard:list:permission");

                    // Clears both caches right after the item is added, so later reads are rebuilt
                    // from the current data rather than from results cached before this change.
                    XmlCommand.ClearCache();
                    XmlBuilder.ClearCache();
                }
                else
                {
                    _logger.Error(string.Format(
                            CultureInfo.InvariantCulture, "Import file not found: {0}", giftCardMetaDataBackupPath));
                }

                string creditOnAccountMetaDataBackupPath = HttpContext.Current.Server.MapPath("~/Setup/CreditOnAccount/MetaDataBackup_CreditOnAccount.xml");
                if (File.Exists(creditOnAccountMetaDataBackupPath))
                {
                    ImportBFMetaClass(creditOnAccountMetaDataBackupPath);
                }
                else
                {
                    _logger.Error(string.Format(
                            CultureInfo.InvariantCulture, "Import file not found: {0}", creditOnAccountMetaDataBackupPath));
                }

            }

            // Runs outside any try block, so a failure here prevents the shipping and payment
            // methods from being created in this run.
            SetDefaultCurrencyCode();

            // Shipping and payment have separate try blocks, so a shipping failure still lets the
            // payment methods be created.
            try
            {
                // Shipping
                CreateSampleShippingMethods();
            }
            catch (Exception ex)
            {
                _logger.Error("Error when creating sample shipping methods", ex);
            }
            try
            {
                // Payment
                CreateSamplePaymentMethods();
            }
            catch (Exception ex)
            {
                _logger.Error("Error when creating sample payment methods", ex);
            }

            // Persists the settings once the steps have finished; Initialize saves again after
            // setting the flag.
            SettingFactory.Instance.Save();
        }

        /// <summary>
        /// Creates the sample shipping methods.
        /// </summary>
        private void CreateSampleShippingMethods()
        {
            // Delete all existing shipping methods in the system
            _logger.Debug("Deleting all existing shipping methods...");
            // Every method returned for en-us is deleted and the deletion is saved before anything
            // new is added. This keeps reruns from duplicating FreeDelivery and the other sample
            // methods, but it also removes any other en-us shipping methods the site had.
            ShippingMethodDto dto = ShippingManager.GetShippingMethods("en-us", true);
            if (dto != null && dto.ShippingMethod != null)
            {
                foreach (ShippingMethodDto.ShippingMethodRow sm in dto.ShippingMethod)
                {
                    _logger.Debug(
                        string.Format(
                            CultureInfo.CurrentCulture, "Deleting shipping methods '{0}'", sm.Name));
                    sm.Delete();
                }

                ShippingManager.SaveShipping(dto);
            }

            _logger.Debug("Getting Generic shipping provider...");
            // This second load, with an empty language, is used only to find the provider option
            // that the new methods will reference.
            ShippingMethodDto shippingOptions = ShippingManager.GetShippingMethods(string.Empty, true);
            if (shippingOptions == null || shippingOptions.ShippingOption == null)
            {
                _logger.Debug("Generic shipping provider not found");
                return;
            }

            // The keyword match is ordinal. If no Generic option exists, the method returns after
            // the deletion above has already been saved, which leaves no en-us shipping methods at
            // all.
            ShippingMethodDto.ShippingOptionRow shippingOption =
                shippingOptions.ShippingOption.FirstOrDefault(
                    s => s.SystemKeyword.Equals("Generic", StringComparison.Ordinal));
            if (shippingOption == null)
            {
                _logger.Debug("Generic shipping provider not found");
                return;
            }

            // Three methods are built from these values: FreeDelivery at base price 0 and default,
            // FirstClassDelivery at 10, and ExpressDelivery at 20. Only the first one is the
            // default.
            NameValueCollection configurationValues = new NameValueCollection();
            configurationValues.Add("Name", "FreeDelivery");
            configurationValues.Add("DisplayName", "Free delivery (2-3 days)");
            configurationValues.Add("Description", "Free delivery");
            configurationValues.Add("LanguageId", "en-us");
            configurationValues.Add("Currency", "GBP");

            CreateShippingMethod(configurationValues, shippingOption, 0, true);

            // A fresh collection per method matters because NameValueCollection.Add appends to an
            // existing key. Reusing one collection would make configurationValues["Name"] return
            // "FreeDelivery,FirstClassDelivery".
            configurationValues = new NameValueCollection();
            configurationValues.Add("Name", "FirstClassDelivery");
            configurationValues.Add("DisplayName", "First class delivery (1-2 days)");
            configurationValues.Add("Description", "First class delivery");
            configurationValues.Add("LanguageId", "en-us");
            configurationValues.Add("Currency", "GBP");

            CreateShippingMethod(configurationValues, shippingOption, 10, false);

            configurationValues = new NameValueCollection();
            configurationValues.Add("Name", "ExpressDelivery");
            configurationValues.Add("DisplayName", "Express delivery (1 day)");
            configurationValues.Add("Description", "Express delivery");
            configurationValues.Add("LanguageId", "en-us");
            configurationValues.Add("Currency", "GBP");

            CreateShippingMethod(configurationValues, shippingOption, 20, false);
        }

        /// <summary>
        /// Creates a shipping method.
        /// </summary>
        /// <param name="configurationValues">The configuration values.</param>
        /// <param name="shippingOptionRow">The shipping option row.</param>
        /// <param name="basePrice">The base price.</param>
        /// <param name="isDefault">if set to <c>true</c> [is default].</param>
        private static void CreateShippingMethod(NameValueCollection configurationValues, ShippingMethodDto.ShippingOptionRow shippingOptionRow, decimal basePrice, bool isDefault)
        {
            // Loads a DTO by the empty id and uses it as the container for one new row. Each call
            // saves separately, so if the second call fails, the first method stays saved.
            ShippingMethodDto dto = ShippingManager.GetShippingMethod(Guid.Empty, true);
            ShippingMethodDto.ShippingMethodRow shippingMethodRow = dto.ShippingMethod.NewShippingMethodRow();
            shippingMethodRow.ShippingMethodId = Guid.NewGuid();
            // The new method takes its ApplicationId from the provider option row and not from the
            // current application context.
            shippingMethodRow.ApplicationId = shippingOptionRow.ApplicationId;

            // Hard copy from shipping method to new dto
            string query = string.Format(CultureInfo.CurrentCulture, "ShippingOptionId = '{0}'", shippingOptionRow.ShippingOptionId);
            // The new method row references its option by ShippingOptionId. If the container DTO
            // lacks that option row, the row is copied from the load for the method's language.
            // AcceptChanges marks the copy as Unchanged, so it is present only as a reference and
            // not as a pending insert.
            if (dto.ShippingOption.Select(query).Length == 0)
            {
                ShippingMethodDto languageShippingMethods = ShippingManager.GetShippingMethods(configurationValues["LanguageId"], true);
                // Select runs the filter built above; for example, with option id X the filter
                // string is ShippingOptionId = 'X'. When no row matches, nothing is copied and the
                // method row is still added with that option id.
                ShippingMethodDto.ShippingOptionRow[] rows = (ShippingMethodDto.ShippingOptionRow[])languageShippingMethods.ShippingOption.Select(query);
                if (rows != null && rows.Length > 0)
                {
                    ShippingMethodDto.ShippingOptionRow row = dto.ShippingOption.NewShippingOptionRow();
                    row.ItemArray = rows[0].ItemArray;
                    dto.ShippingOption.AddShippingOptionRow(row);
                    dto.ShippingOption[dto.ShippingOption.Count - 1].AcceptChanges();
                }
            }

            // Values are read from the collection by key; a key that is absent yields null for
            // that column.
            shippingMethodRow.ShippingOptionId = shippingOptionRow.ShippingOptionId;
            shippingMethodRow.Name = configurationValues["Name"];
            shippingMethodRow.DisplayName = configurationValues["DisplayName"];
            shippingMethodRow.Description = configurationValues["Description"];
            shippingMethodRow.LanguageId = configurationValues["LanguageId"];
            shippingMethodRow.BasePrice = basePrice;
            shippingMethodRow.Currency = configurationValues["Currency"];
            shippingMethodRow.IsActive = true;
            shippingMethodRow.IsDefault = isDefault;
            // Both timestamps use local server time from two separate DateTime.Now reads.
            shippingMethodRow.Created = DateTime.Now;
            shippingMethodRow.Modified = DateTime.Now;

            dto.ShippingMethod.Rows.Add(shippingMethodRow);
            // The save covers the new method row and, if it was copied above, the option row
            // marked Unchanged.
            ShippingManager.SaveShipping(dto);
        }

        /// <summary>
        /// Creates the sample payment methods.
        /// </summary>
        private void CreateSamplePaymentMethods()
        {
            // All payment methods are loaded with an empty language so that the keyword checks
            // below see existing methods. A null result means nothing is created.
            PaymentMethodDto existingPaymentMethods = PaymentManager.GetPaymentMethods(string.Empty, true);
            if (existingPaymentMethods == null || existingPaymentMethods.PaymentMethod == null)
            {
                return;
            }

            NameValueCollection configurationValues = new NameValueCollection();
            NameValueCollection parameterValues = new NameValueCollection();

            // The keyword match is ordinal. An existing GiftCard method is left as it is, and
            // Credit on Account is checked and created in any case.
            PaymentMethodDto.PaymentMethodRow giftCardPaymentMethodRow =
                    existingPaymentMethods.PaymentMethod.FirstOrDefault(
                        s => s.SystemKeyword.Equals("GiftCard", StringComparison.Ordinal));
            if (giftCardPaymentMethodRow != null)
            {
                _logger.Debug("GiftCard payment provider existed.");
            }
            else
            {
                configurationValues.Add("Name", "Gift Card");
                configurationValues.Add("Description", "Gift Card payment method");
                configurationValues.Add("SystemKeyword", "GiftCard");
                configurationValues.Add("LanguageId", "en-us");
                configurationValues.Add("ClassName", "EPiServer.Business.WineStore.Payment.GiftCard.GiftCardPaymentGateway, EPiServer.Business.WineStore.Payment");
                configurationValues.Add("PaymentImplementationClassName", "Mediachase.Commerce.Orders.GiftCardPayment, Mediachase.Commerce");
                configurationValues.Add("Ordering", "0");
                configurationValues.Add("IsActive", "True");
                configurationValues.Add("SupportsRecurring", "False");

                // Stored as a parameter row tied to the new gift card method after that method is
                // saved.
                parameterValues.Add("GiftCardIsOptional", "True");

                CreatePaymentMethod(configurationValues, parameterValues, false);
            }

            PaymentMethodDto.PaymentMethodRow creditOnAccountPaymentMethodRow =
                existingPaymentMethods.PaymentMethod.FirstOrDefault(
                        s => s.SystemKeyword.Equals("CreditOnAccount", StringComparison.Ordinal));
            // The early return is the last step, so both checks happen even when the gift card
            // branch created nothing.
            if (creditOnAccountPaymentMethodRow != null)
            {
                _logger.Debug("Credit On Account payment provider existed.");
                return;
            }

            // New collections keep the gift card keys from being appended to. Without them, Name
            // would read "Gift Card,Credit on Account" through the indexer.
            configurationValues = new NameValueCollection();
            parameterValues = new NameValueCollection();

            configurationValues.Add("Name", "Credit on Account");
            configurationValues.Add("Description", "Credit On Account payment method");
            configurationValues.Add("SystemKeyword", "CreditOnAccount");
            configurationValues.Add("LanguageId", "en-us");
            configurationValues.Add("ClassName", "EPiServer.Business.WineStore.Payment.CreditOnAccount.CreditOnAccountPaymentGateway, EPiServer.Business.WineStore.Payment");
            configurationValues.Add("PaymentImplementationClassName", "Mediachase.Commerce.Orders.OtherPayment, Mediachase.Commerce");
            // Parsed with int.Parse in CreatePaymentMethod. Here Credit on Account gets 100 and
            // Gift Card gets 0.
            configurationValues.Add("Ordering", "100");
            configurationValues.Add("IsActive", "True");
            configurationValues.Add("SupportsRecurring", "False");

            // Becomes a parameter row linked to the Credit on Account method by its new
            // PaymentMethodId.
            parameterValues.Add("CreditOnAccountIsCompanyPaymentMethod", "True");

            CreatePaymentMethod(configurationValues, parameterValues, false);
        }

        /// <summary>
        /// Builds a single payment method from string values and saves it. It then adds one
        /// parameter row per key against the same DTO and saves a second time, so the method row
        /// already exists before its parameters are written.
        /// </summary>
        private static void CreatePaymentMethod(NameValueCollection configurationValues, NameValueCollection parameterValues, bool isDefault)
        {
            PaymentMethodDto dto = PaymentManager.GetPaymentMethod(Guid.Empty, true);
            PaymentMethodDto.PaymentMethodRow paymentMethodRow = dto.PaymentMethod.NewPaymentMethodRow();
            paymentMethodRow.PaymentMethodId = Guid.NewGuid();
            // Unlike the shipping methods, which copy the id from their option row, this id comes
            // from the current application context.
            paymentMethodRow.ApplicationId = AppContext.Current.ApplicationId;
            paymentMethodRow.Name = configurationValues["Name"];
            paymentMethodRow.Description = configurationValues["Description"];
            paymentMethodRow.SystemKeyword = configurationValues["SystemKeyword"];
            paymentMethodRow.LanguageId = configurationValues["LanguageId"];
            paymentMethodRow.ClassName = configurationValues["ClassName"];
            paymentMethodRow.PaymentImplementationClassName = configurationValues["PaymentImplementationClassName"];
            // Parse failures throw FormatException, which the try in Process catches and logs.
            // bool.Parse accepts "True" or "False" in any letter case, and the invariant culture
            // keeps "100" from depending on the server locale.
            paymentMethodRow.Ordering = int.Parse(configurationValues["Ordering"], CultureInfo.InvariantCulture);
            paymentMethodRow.IsActive = bool.Parse(configurationValues["IsActive"]);
            paymentMethodRow.IsDefault = isDefault;
            paymentMethodRow.SupportsRecurring = bool.Parse(configurationValues["SupportsRecurring"]);
            paymentMethodRow.Created = DateTime.Now;
            paymentMethodRow.Modified = DateTime.Now;

            dto.PaymentMethod.AddPaymentMethodRow(paymentMethodRow);
            // The first save persists the method row; no parameter rows exist yet at this point.
            PaymentManager.SavePayment(dto);
            // The second save runs only when at least one parameter was given, so an empty
            // collection costs a single save.
            if (parameterValues.Count > 0)
            {
                for (int i = 0; i < parameterValues.Count; i++)
                {
                    // GetValues(i).FirstOrDefault takes only the first value of a key that was
                    // added more than once. Each parameter is tied to the id generated above.
                    CreateParameter(dto, parameterValues.GetKey(i), parameterValues.GetValues(i).FirstOrDefault(), paymentMethodRow.PaymentMethodId);
                }

                // Persists the parameter rows that CreateParameter added to the DTO.
                PaymentManager.SavePayment(dto);
            }
        }


        /// <summary>
        /// Adds a parameter row to the given DTO without saving it; the caller's SavePayment
        /// persists it.
        /// </summary>
        private static void CreateParameter(PaymentMethodDto paymentMethodDto, string paramName, string paramValue, Guid paymentMethodId)
        {
            PaymentMethodDto.PaymentMethodParameterRow paramRow = paymentMethodDto.PaymentMethodParameter.NewPaymentMethodParameterRow();
            paramRow.PaymentMethodId = paymentMethodId;
            paramRow.Parameter = paramName;
            paramRow.Value = paramValue;
            if (paramRow.RowState == DataRowState.Detached)
            {
                paymentMethodDto.PaymentMethodParameter.AddPaymentMethodParameterRow(paramRow);
            }
        }

        /// <summary>
        /// Upserts a display template by Name inside one scope: zero rows insert a new template and
        /// exactly one row updates it. With two or more rows nothing is written, yet the scope is
        /// still completed.
        /// </summary>
        private static void AddTemplate(string connectionString, Guid applicationId, string name, string friendlyName, string templateType, string path, string languageCode)
        {
            var loadTemplateCommandDefinition = new DataCommand
            {
                ConnectionString = connectionString,
                CommandType = CommandType.Text,
                CommandText = "SELECT TemplateId FROM main_Templates WHERE Name = @Name",
                Parameters = new DataParameters { new DataParameter("Name", name, DataParameterType.NVarChar, 50) }
            };

            using (var transactionScope = new TransactionScope())
            {
                // The lookup matches on Name only, so a template with the same name under another
                // application is updated and moved to this application id.
                var templateTable = DataService.LoadTable(loadTemplateCommandDefinition);
                if (templateTable == null || templateTable.Rows.Count < 1)
                {
                    CreateNewTemplate(connectionString, applicationId, name, friendlyName, templateType, path, languageCode);
                }
                else if (templateTable.Rows.Count == 1)
                {
                    UpdateExistingTemplate(templateTable, connectionString, applicationId, name, friendlyName, templateType, path, languageCode);
                }

                // Complete is reached only when neither the lookup nor the write threw.
                transactionScope.Complete();
            }
        }

        /// <summary>
        /// Returns the EcfSqlConnection string or an empty string. Only
        /// ConfigurationErrorsException is caught; any other exception reaches Process uncaught.
        /// </summary>
        private string GetCommerceManagerConnectionString()
        {
            try
            {
                var ecfSqlConnectionStringSettings = ConfigurationManager.ConnectionStrings["EcfSqlConnection"];
                return ecfSqlConnectionStringSettings == null ? string.Empty : ecfSqlConnectionStringSettings.ConnectionString;
            }
            catch (ConfigurationErrorsException ex)
            {
                // A missing entry returns empty without logging; only a configuration error is
                // logged here.
                _logger.Debug("Missing EcfSqlConncetion connection string", ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Resolves an application id through the ecf_ApplicationByName stored procedure. The first
        /// row's ApplicationId is read through its string form and parsed into a Guid.
        /// </summary>
        private static Guid GetApplicationIdByName(string applicationName, string connectionString)
        {
            var loadApplicationIdCommandDefinition = new DataCommand
            {
                ConnectionString = connectionString,
                CommandText = "[ecf_ApplicationByName]",
                CommandType = CommandType.StoredProcedure,
                Parameters = new DataParameters { new DataParameter("Name", applicationName, DataParameterType.NVarChar, 200) }
            };

            var dataTable = DataService.LoadTable(loadApplicationIdCommandDefinition);
            // No table or no rows gives Guid.Empty, which Process treats the same as a missing id.
            // A value that does not parse as a Guid throws instead.
            return (dataTable != null && dataTable.Rows.Count > 0 ? new Guid(dataTable.Rows[0]["ApplicationId"].ToString()) : Guid.Empty);
        }

        /// <summary>
        /// Inserts one main_Templates row. The parameter sizes are 50 for Name, TemplateType and
        /// LanguageCode, 250 for FriendlyName and 2048 for Path.
        /// </summary>
        private static void CreateNewTemplate(string connectionString, Guid applicationId, string name, string friendlyName, string templateType, string path, string languageCode)
        {
            var insertTemplateCommand = new DataCommand
            {
                ConnectionString = connectionString,
                CommandType = CommandType.Text,
                CommandText = @"INSERT INTO main_Templates(Name, FriendlyName, Path, ApplicationId, TemplateType, LanguageCode) 
                                                        VALUES(@Name, @FriendlyName, @Path, @ApplicationId, @TemplateType, @LanguageCode)",
                Parameters = new DataParameters()
            };

            insertTemplateCommand.Parameters.Add(new DataParameter("Name", name, DataParameterType.NVarChar, 50));
            insertTemplateCommand.Parameters.Add(new DataParameter("FriendlyName", friendlyName, DataParameterType.NVarChar, 250));
            insertTemplateCommand.Parameters.Add(new DataParameter("Path", path, DataParameterType.NVarChar, 2048));
            insertTemplateCommand.Parameters.Add(new DataParameter("ApplicationId", applicationId, DataParameterType.UniqueIdentifier));
            insertTemplateCommand.Parameters.Add(new DataParameter("TemplateType", templateType, DataParameterType.NVarChar, 50));
            insertTemplateCommand.Parameters.Add(new DataParameter("LanguageCode", languageCode, DataParameterType.NVarChar, 50));

            DataService.ExecuteNonExec(insertTemplateCommand);
        }

        /// <summary>
        /// Rewrites every column of the matched row, including Name with its unchanged value. The
        /// row is identified by the TemplateId from the lookup.
        /// </summary>
        private static void UpdateExistingTemplate(DataTable templateTable, string connectionString, Guid applicationId, string name, string friendlyName, string templateType, string path, string languageCode)
        {
            // Column 0 is TemplateId because the lookup selects only that column. The cast to int
            // throws if the column holds another type.
            var templateId = (int)templateTable.Rows[0][0];
            var updateTemplateCommand = new DataCommand
            {
                ConnectionString = connectionString,
                CommandType = CommandType.Text,
                CommandText = @"UPDATE main_Templates SET Name=@Name, FriendlyName=@FriendlyName, Path=@Path, ApplicationId=@ApplicationId,
                                            TemplateType=@TemplateType, LanguageCode=@LanguageCode WHERE TemplateId=@TemplateId",
                Parameters = new DataParameters()
            };

            updateTemplateCommand.Parameters.Add(new DataParameter("Name", name, DataParameterType.NVarChar, 50));
            updateTemplateCommand.Parameters.Add(new DataParameter("FriendlyName", friendlyName, DataParameterType.NVarChar, 250));
            updateTemplateCommand.Parameters.Add(new DataParameter("Path", path, DataParameterType.NVarChar, 2048));
            updateTemplateCommand.Parameters.Add(new DataParameter("ApplicationId", applicationId, DataParameterType.UniqueIdentifier));
            updateTemplateCommand.Parameters.Add(new DataParameter("TemplateType", templateType, DataParameterType.NVarChar, 50));
            updateTemplateCommand.Parameters.Add(new DataParameter("LanguageCode", languageCode, DataParameterType.NVarChar, 50));
            updateTemplateCommand.Parameters.Add(new DataParameter("TemplateId", templateId, DataParameterType.Int));

            DataService.ExecuteNonExec(updateTemplateCommand);
        }


        /// <summary>
        /// Sets the default currency code in the common settings.
        /// </summary>
        public void SetDefaultCurrencyCode()
        {
            // Changes only an existing DefaultCurrency row and never creates one.
            _logger.Info("Start SetDefaultCurrencyCode method");
            SettingsDto setting = CommonSettingsManager.GetSettingsDto();
            // The filter is built from the setting name. For example, a name of DefaultCurrency
            // gives Name='DefaultCurrency'.
            var commonSettings = (SettingsDto.CommonSettingsRow[])setting.CommonSettings.Select(String.Format(CultureInfo.InvariantCulture, "Name='{0}'", CommonSettingsManager.SettingsNames.DefaultCurrency));

            // When the setting is absent, a warning is logged and nothing is saved.
            if (commonSettings == null || commonSettings.Length == 0)
            {
                _logger.Warn("Can not get any default currency information in mediachase");
                return;
            }

            // Only the first matching row is changed if several match.
            commonSettings[0].Value = _defaultCurrencyForSetting;
            CommonSettingsManager.SaveSettings(setting);
            _logger.Info("The setting default currency's completed successfully");
        }


        /// <summary>
        /// Imports the meta class.
        /// </summary>
        /// <param name="context">The meta data context.</param>
        /// <param name="filePath">The file path.</param>
        private void ImportMetaClass(MetaDataContext context, string filePath)
        {
            // Errors are logged with the file path, and Process continues with the Business
            // Foundation imports.
            try
            {
                MetaInstaller.RestoreFromFile(context, filePath);
            }
            catch (Exception ex)
            {
                _logger.Error("Unable to import meta class in file: " + filePath, ex);
            }
        }

        /// <summary>
        /// Imports the business foundation meta class.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        private static void ImportBFMetaClass(string filePath)
        {
            // Merges one Business Foundation model file into the current model. The current model
            // is exported as the base, the file is loaded as the modified version, and the
            // commands computed from their difference run inside an Administer edit scope.
            // Exceptions are not caught here and propagate through Process.
            InitializeBAFDataContext();

            SchemaDocument schemaDocument = new SchemaDocument();
            schemaDocument.LoadDefault();

            XmlDocument baseDoc = ExportCurrentBafMetaData();

            XmlDocument modifiedDoc = new XmlDocument();
            modifiedDoc.Load(filePath);

            // Only the differences between the file and the exported current model become
            // commands, so importing an already-imported file yields few or no changes.
            SyncCommand[] cmdList = MetaModelSync.FindModifications(schemaDocument, modifiedDoc, baseDoc);
            using (MetaClassManagerEditScope scope = DataContext.Current.MetaModel.BeginEdit("System", AccessLevel.Administer))
            {
                MetaModelSync.Execute(schemaDocument, cmdList);
                // Changes are saved only when Execute returns without throwing; otherwise the
                // scope is disposed unsaved.
                scope.SaveChanges();
            }
        }

        /// <summary>
        /// Prepares DataContext.Current for one import. ImportBFMetaClass calls it once per file,
        /// so up to three times per run.
        /// </summary>
        private static void InitializeBAFDataContext()
        {
            var databaseName = BusinessFoundationConfigurationSection.Instance.Connection.Database;

            // With a configured database name, a new context replaces the current one and the
            // active modules are initialized. Otherwise the existing DataContext.Current is kept.
            if (databaseName != null)
            {
                DataContext.Current = new DataContext(databaseName);
                ModuleManager.InitializeActiveModules();
            }

            // Runs whether or not a new context was created, and sets the acting user for the edit
            // scope that follows.
            DataContext.Current.CurrentUserId = SecurityContext.Current.CurrentUserId;
        }

        /// <summary>
        /// Produces the whole current meta model as XML, since select-all mode includes every
        /// element. ImportBFMetaClass uses it as the base side of the comparison.
        /// </summary>
        private static XmlDocument ExportCurrentBafMetaData()
        {
            SchemaDocument schemaDocument = new SchemaDocument();
            schemaDocument.LoadDefault();

            MetaModelGenerator generator = new MetaModelGenerator { Schema = schemaDocument };
            generator.SelectedElements.IsSelectAllMode = true;

            return generator.Generate();
        }
    }
}
