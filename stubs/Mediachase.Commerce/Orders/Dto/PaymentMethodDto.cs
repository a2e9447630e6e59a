// Stand-in for the commerce host library (Mediachase.Commerce.Orders.Dto): the payment method DataSet.
using System;
using System.Collections;
using System.Data;
using Mediachase.Data;

namespace Mediachase.Commerce.Orders.Dto
{
    /// <summary>
    /// Parameters are tied to their methods only by a relation that creates no constraints, so a
    /// parameter whose PaymentMethodId matches no method is accepted. Rows come from
    /// NewPaymentMethodRow or NewPaymentMethodParameterRow and stay detached until passed to the
    /// matching Add method. A method is keyed by its Guid, so adding a second row with the same id
    /// throws.
    /// </summary>
    public class PaymentMethodDto : DataSet
    {
        private const string ParameterRelation = "PaymentMethod_PaymentMethodParameter";

        public PaymentMethodDto() : base("PaymentMethodDto")
        {
            var method = new PaymentMethodDataTable();
            var parameter = new PaymentMethodParameterDataTable();
            Tables.Add(method);
            Tables.Add(parameter);
            Relations.Add(new DataRelation(ParameterRelation, method.Columns["PaymentMethodId"], parameter.Columns["PaymentMethodId"], false));
        }

        public PaymentMethodDataTable PaymentMethod
        {
            get { return (PaymentMethodDataTable)Tables["PaymentMethod"]; }
        }

        public PaymentMethodParameterDataTable PaymentMethodParameter
        {
            get { return (PaymentMethodParameterDataTable)Tables["PaymentMethodParameter"]; }
        }

        /// <summary>
        /// Payment methods. Bound as a data source, the table gives DataRowView items (as a DataTable does
        /// through IListSource): Mono's data binding takes any IEnumerable first, so the untyped enumeration
        /// is that of the default view, while typed enumeration (foreach, LINQ) gives the rows.
        /// </summary>
        public class PaymentMethodDataTable : TypedDataTable<PaymentMethodRow>, IEnumerable
        {
            IEnumerator IEnumerable.GetEnumerator()
            {
                return DefaultView.GetEnumerator();
            }

            public PaymentMethodDataTable() : base("PaymentMethod")
            {
                var id = AddColumn("PaymentMethodId", typeof(Guid));
                AddColumn("ApplicationId", typeof(Guid));
                AddColumn("Name", typeof(string));
                AddColumn("Description", typeof(string));
                AddColumn("LanguageId", typeof(string));
                AddColumn("SystemKeyword", typeof(string));
                AddColumn("IsActive", typeof(bool));
                AddColumn("IsDefault", typeof(bool));
                AddColumn("ClassName", typeof(string));
                AddColumn("PaymentImplementationClassName", typeof(string));
                AddColumn("SupportsRecurring", typeof(bool));
                AddColumn("Ordering", typeof(int));
                AddColumn("Created", typeof(DateTime));
                AddColumn("Modified", typeof(DateTime));
                PrimaryKey = new[] { id };
            }

            public PaymentMethodRow NewPaymentMethodRow()
            {
                return (PaymentMethodRow)NewRow();
            }

            public void AddPaymentMethodRow(PaymentMethodRow row)
            {
                Rows.Add(row);
            }
        }

        public class PaymentMethodRow : TypedDataRow
        {
            protected internal PaymentMethodRow(DataRowBuilder builder) : base(builder)
            {
            }

            public Guid PaymentMethodId { get { return Get<Guid>("PaymentMethodId"); } set { Set("PaymentMethodId", value); } }
            public Guid ApplicationId { get { return Get<Guid>("ApplicationId"); } set { Set("ApplicationId", value); } }
            public string Name { get { return Get<string>("Name"); } set { Set("Name", value); } }
            public string Description { get { return Get<string>("Description"); } set { Set("Description", value); } }
            public string LanguageId { get { return Get<string>("LanguageId"); } set { Set("LanguageId", value); } }
            public string SystemKeyword { get { return Get<string>("SystemKeyword"); } set { Set("SystemKeyword", value); } }
            public bool IsActive { get { return Get<bool>("IsActive"); } set { Set("IsActive", value); } }
            public bool IsDefault { get { return Get<bool>("IsDefault"); } set { Set("IsDefault", value); } }
            public string ClassName { get { return Get<string>("ClassName"); } set { Set("ClassName", value); } }
            public string PaymentImplementationClassName { get { return Get<string>("PaymentImplementationClassName"); } set { Set("PaymentImplementationClassName", value); } }
            public bool SupportsRecurring { get { return Get<bool>("SupportsRecurring"); } set { Set("SupportsRecurring", value); } }
            public int Ordering { get { return Get<int>("Ordering"); } set { Set("Ordering", value); } }
            public DateTime Created { get { return Get<DateTime>("Created"); } set { Set("Created", value); } }
            public DateTime Modified { get { return Get<DateTime>("Modified"); } set { Set("Modified", value); } }

            public PaymentMethodParameterRow[] GetPaymentMethodParameterRows()
            {
                return Children<PaymentMethodParameterRow>(ParameterRelation);
            }
        }

        public class PaymentMethodParameterDataTable : TypedDataTable<PaymentMethodParameterRow>
        {
            public PaymentMethodParameterDataTable() : base("PaymentMethodParameter")
            {
                var id = AddColumn("ParameterId", typeof(int));
                // New parameter rows take ids 1, 2, 3 and so on, so callers can add parameters
                // without setting ParameterId.
                id.AutoIncrement = true;
                id.AutoIncrementSeed = 1;
                AddColumn("PaymentMethodId", typeof(Guid));
                AddColumn("Parameter", typeof(string));
                AddColumn("Value", typeof(string));
                PrimaryKey = new[] { id };
            }

            public PaymentMethodParameterRow NewPaymentMethodParameterRow()
            {
                return (PaymentMethodParameterRow)NewRow();
            }

            public void AddPaymentMethodParameterRow(PaymentMethodParameterRow row)
            {
                Rows.Add(row);
            }
        }

        public class PaymentMethodParameterRow : TypedDataRow
        {
            protected internal PaymentMethodParameterRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int ParameterId { get { return Get<int>("ParameterId"); } set { Set("ParameterId", value); } }
            public Guid PaymentMethodId { get { return Get<Guid>("PaymentMethodId"); } set { Set("PaymentMethodId", value); } }
            public string Parameter { get { return Get<string>("Parameter"); } set { Set("Parameter", value); } }
            public string Value { get { return Get<string>("Value"); } set { Set("Value", value); } }
        }
    }
}
