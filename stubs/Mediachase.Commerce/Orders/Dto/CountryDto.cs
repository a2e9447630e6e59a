// Stand-in for the commerce host library (Mediachase.Commerce.Orders.Dto): the country/state DataSet.
using System.Data;
using Mediachase.Data;

namespace Mediachase.Commerce.Orders.Dto
{
    /// <summary>
    /// Country and StateProvince are keyed by their ids but are joined by no relation. A state's
    /// CountryId is therefore checked against nothing, and no country row lists its states. Adding
    /// a duplicate id throws, and DBNull values read as 0, null or false.
    /// </summary>
    public class CountryDto : DataSet
    {
        public CountryDto() : base("CountryDto")
        {
            var country = new CountryDataTable();
            var state = new StateProvinceDataTable();
            Tables.Add(country);
            Tables.Add(state);
        }

        public CountryDataTable Country
        {
            get { return (CountryDataTable)Tables["Country"]; }
        }

        public StateProvinceDataTable StateProvince
        {
            get { return (StateProvinceDataTable)Tables["StateProvince"]; }
        }

        public class CountryDataTable : TypedDataTable<CountryRow>
        {
            public CountryDataTable() : base("Country")
            {
                var id = AddColumn("CountryId", typeof(int));
                AddColumn("Code", typeof(string));
                AddColumn("Name", typeof(string));
                AddColumn("Visible", typeof(bool));
                PrimaryKey = new[] { id };
            }
        }

        public class CountryRow : TypedDataRow
        {
            protected internal CountryRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int CountryId { get { return Get<int>("CountryId"); } set { Set("CountryId", value); } }
            public string Code { get { return Get<string>("Code"); } set { Set("Code", value); } }
            public string Name { get { return Get<string>("Name"); } set { Set("Name", value); } }
            public bool Visible { get { return Get<bool>("Visible"); } set { Set("Visible", value); } }
        }

        public class StateProvinceDataTable : TypedDataTable<StateProvinceRow>
        {
            public StateProvinceDataTable() : base("StateProvince")
            {
                var id = AddColumn("StateProvinceId", typeof(int));
                AddColumn("CountryId", typeof(int));
                AddColumn("Name", typeof(string));
                PrimaryKey = new[] { id };
            }
        }

        public class StateProvinceRow : TypedDataRow
        {
            protected internal StateProvinceRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int StateProvinceId { get { return Get<int>("StateProvinceId"); } set { Set("StateProvinceId", value); } }
            public int CountryId { get { return Get<int>("CountryId"); } set { Set("CountryId", value); } }
            public string Name { get { return Get<string>("Name"); } set { Set("Name", value); } }
        }
    }
}
