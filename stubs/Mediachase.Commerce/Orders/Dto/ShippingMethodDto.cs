// Stand-in for the commerce host library (Mediachase.Commerce.Orders.Dto): the shipping option/method DataSet.
using System;
using System.Data;
using Mediachase.Data;

namespace Mediachase.Commerce.Orders.Dto
{
    public class ShippingMethodDto : DataSet
    {
        private const string OptionRelation = "ShippingOption_ShippingMethod";
        private const string CountryRelation = "ShippingMethod_ShippingCountry";
        private const string RegionRelation = "ShippingMethod_ShippingRegion";

        /// <summary>
        /// This stub builds only four tables with the columns listed here, while the library's
        /// ShippingMethodDto also carries further tables, such as ShippingOptionParameter and
        /// ShippingMethodParameter.
        /// </summary>
        public ShippingMethodDto() : base("ShippingMethodDto")
        {
            var option = new ShippingOptionDataTable();
            var method = new ShippingMethodDataTable();
            var country = new ShippingCountryDataTable();
            var region = new ShippingRegionDataTable();
            Tables.Add(option);
            Tables.Add(method);
            Tables.Add(country);
            Tables.Add(region);
            Relations.Add(new DataRelation(OptionRelation, option.Columns["ShippingOptionId"], method.Columns["ShippingOptionId"], false));
            Relations.Add(new DataRelation(CountryRelation, method.Columns["ShippingMethodId"], country.Columns["ShippingMethodId"], false));
            Relations.Add(new DataRelation(RegionRelation, method.Columns["ShippingMethodId"], region.Columns["ShippingMethodId"], false));
        }

        public ShippingOptionDataTable ShippingOption
        {
            get { return (ShippingOptionDataTable)Tables["ShippingOption"]; }
        }

        public ShippingMethodDataTable ShippingMethod
        {
            get { return (ShippingMethodDataTable)Tables["ShippingMethod"]; }
        }

        public ShippingCountryDataTable ShippingCountry
        {
            get { return (ShippingCountryDataTable)Tables["ShippingCountry"]; }
        }

        public ShippingRegionDataTable ShippingRegion
        {
            get { return (ShippingRegionDataTable)Tables["ShippingRegion"]; }
        }

        /// <summary>Shipping providers: ClassName is the IShippingGateway type.</summary>
        public class ShippingOptionDataTable : TypedDataTable<ShippingOptionRow>
        {
            public ShippingOptionDataTable() : base("ShippingOption")
            {
                var id = AddColumn("ShippingOptionId", typeof(Guid));
                AddColumn("ApplicationId", typeof(Guid));
                AddColumn("Name", typeof(string));
                AddColumn("SystemKeyword", typeof(string));
                AddColumn("ClassName", typeof(string));
                PrimaryKey = new[] { id };
            }

            public ShippingOptionRow NewShippingOptionRow()
            {
                return (ShippingOptionRow)NewRow();
            }

            public void AddShippingOptionRow(ShippingOptionRow row)
            {
                Rows.Add(row);
            }
        }

        public class ShippingOptionRow : TypedDataRow
        {
            protected internal ShippingOptionRow(DataRowBuilder builder) : base(builder)
            {
            }

            public Guid ShippingOptionId { get { return Get<Guid>("ShippingOptionId"); } set { Set("ShippingOptionId", value); } }
            public Guid ApplicationId { get { return Get<Guid>("ApplicationId"); } set { Set("ApplicationId", value); } }
            public string Name { get { return Get<string>("Name"); } set { Set("Name", value); } }
            public string SystemKeyword { get { return Get<string>("SystemKeyword"); } set { Set("SystemKeyword", value); } }
            public string ClassName { get { return Get<string>("ClassName"); } set { Set("ClassName", value); } }
        }

        public class ShippingMethodDataTable : TypedDataTable<ShippingMethodRow>
        {
            public ShippingMethodDataTable() : base("ShippingMethod")
            {
                var id = AddColumn("ShippingMethodId", typeof(Guid));
                AddColumn("ShippingOptionId", typeof(Guid));
                AddColumn("ApplicationId", typeof(Guid));
                AddColumn("LanguageId", typeof(string));
                AddColumn("Name", typeof(string));
                AddColumn("DisplayName", typeof(string));
                AddColumn("Description", typeof(string));
                AddColumn("BasePrice", typeof(decimal));
                AddColumn("Currency", typeof(string));
                AddColumn("IsActive", typeof(bool));
                AddColumn("IsDefault", typeof(bool));
                AddColumn("Created", typeof(DateTime));
                AddColumn("Modified", typeof(DateTime));
                PrimaryKey = new[] { id };
            }

            public ShippingMethodRow NewShippingMethodRow()
            {
                return (ShippingMethodRow)NewRow();
            }

            public ShippingMethodRow FindByShippingMethodId(Guid shippingMethodId)
            {
                return (ShippingMethodRow)Rows.Find(shippingMethodId);
            }
        }

        public class ShippingMethodRow : TypedDataRow
        {
            protected internal ShippingMethodRow(DataRowBuilder builder) : base(builder)
            {
            }

            public Guid ShippingMethodId { get { return Get<Guid>("ShippingMethodId"); } set { Set("ShippingMethodId", value); } }
            public Guid ShippingOptionId { get { return Get<Guid>("ShippingOptionId"); } set { Set("ShippingOptionId", value); } }
            public Guid ApplicationId { get { return Get<Guid>("ApplicationId"); } set { Set("ApplicationId", value); } }
            public string LanguageId { get { return Get<string>("LanguageId"); } set { Set("LanguageId", value); } }
            public string Name { get { return Get<string>("Name"); } set { Set("Name", value); } }
            public string DisplayName { get { return Get<string>("DisplayName"); } set { Set("DisplayName", value); } }
            public string Description { get { return Get<string>("Description"); } set { Set("Description", value); } }
            public decimal BasePrice { get { return Get<decimal>("BasePrice"); } set { Set("BasePrice", value); } }
            public string Currency { get { return Get<string>("Currency"); } set { Set("Currency", value); } }
            public bool IsActive { get { return Get<bool>("IsActive"); } set { Set("IsActive", value); } }
            public bool IsDefault { get { return Get<bool>("IsDefault"); } set { Set("IsDefault", value); } }
            public DateTime Created { get { return Get<DateTime>("Created"); } set { Set("Created", value); } }
            public DateTime Modified { get { return Get<DateTime>("Modified"); } set { Set("Modified", value); } }

            /// <summary>The provider row this method belongs to.</summary>
            public ShippingOptionRow ShippingOptionRow
            {
                get { return Parent<ShippingOptionRow>(OptionRelation); }
            }

            /// <summary>Countries this method is restricted from.</summary>
            public ShippingCountryRow[] GetShippingCountryRows()
            {
                return Children<ShippingCountryRow>(CountryRelation);
            }

            /// <summary>States/regions this method is restricted from.</summary>
            public ShippingRegionRow[] GetShippingRegionRows()
            {
                return Children<ShippingRegionRow>(RegionRelation);
            }
        }

        public class ShippingCountryDataTable : TypedDataTable<ShippingCountryRow>
        {
            public ShippingCountryDataTable() : base("ShippingCountry")
            {
                AddColumn("ShippingMethodId", typeof(Guid));
                AddColumn("CountryId", typeof(int));
            }
        }

        public class ShippingCountryRow : TypedDataRow
        {
            protected internal ShippingCountryRow(DataRowBuilder builder) : base(builder)
            {
            }

            public Guid ShippingMethodId { get { return Get<Guid>("ShippingMethodId"); } set { Set("ShippingMethodId", value); } }
            public int CountryId { get { return Get<int>("CountryId"); } set { Set("CountryId", value); } }
        }

        public class ShippingRegionDataTable : TypedDataTable<ShippingRegionRow>
        {
            public ShippingRegionDataTable() : base("ShippingRegion")
            {
                AddColumn("ShippingMethodId", typeof(Guid));
                AddColumn("StateProvinceId", typeof(int));
            }
        }

        public class ShippingRegionRow : TypedDataRow
        {
            protected internal ShippingRegionRow(DataRowBuilder builder) : base(builder)
            {
            }

            public Guid ShippingMethodId { get { return Get<Guid>("ShippingMethodId"); } set { Set("ShippingMethodId", value); } }
            public int StateProvinceId { get { return Get<int>("StateProvinceId"); } set { Set("StateProvinceId", value); } }
        }
    }
}
