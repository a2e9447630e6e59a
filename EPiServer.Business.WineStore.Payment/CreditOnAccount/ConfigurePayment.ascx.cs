/*
 * Admin configuration control for a payment method that edits one flag,
 * "CreditOnAccountIsCompanyPaymentMethod", through the IsCompanyPaymentMethod checkbox and keeps
 * it as a row of the PaymentMethodDto's parameter table. The host passes the DTO to LoadObject,
 * then Page_Load copies the stored flag into the checkbox. SaveChanges writes the checkbox back
 * into the DTO it is given, either updating the existing row or adding a new one. The flag is
 * stored as the text "True" or "False". If no DTO with a parameter table is loaded when the page
 * loads, the control hides itself, and a hidden control saves nothing.
 */
using System;
using System.Web.UI.WebControls;
using Mediachase.Commerce.Orders.Dto;
using Mediachase.Web.Console.Interfaces;
using Mediachase.Web.UI.Web;

namespace EPiServer.Business.WineStore.Payment.CreditOnAccount
{
    public partial class ConfigurePayment : System.Web.UI.UserControl, IGatewayControl
    {
        private string _validationGroup;
        /// <summary>
        /// LoadObject sets this and SaveChanges sets it again; GetParameterByName reads it, so it
        /// must be a DTO with a parameter table before that helper runs.
        /// </summary>
        private PaymentMethodDto _paymentMethodDto;

        public ConfigurePayment()
        {
            _validationGroup = string.Empty;
            _paymentMethodDto = null;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // LoadObject must have run before this point, or BindData finds no DTO and hides the
            // control.
            BindData();
        }

        public void BindData()
        {
            if (_paymentMethodDto != null && _paymentMethodDto.PaymentMethodParameter != null)
            {
                var parameterRow = GetParameterByName("CreditOnAccountIsCompanyPaymentMethod");
                if (parameterRow != null)
                {
                    // bool.Parse accepts "True" or "False" in any letter case and throws
                    // FormatException on other text; when no row exists, the checkbox keeps its
                    // default state.
                    IsCompanyPaymentMethod.Checked = bool.Parse(parameterRow.Value);
                }
            }
            else
            {
                // Hiding the control also makes SaveChanges do nothing, so a page with no DTO
                // never adds a parameter row.
                Visible = false;
            }
        }

        public void SaveChanges(object dto)
        {
            if (Visible)
            {
                // The DTO passed here replaces the one from LoadObject, so the lookup below
                // searches the table that is being saved.
                _paymentMethodDto = dto as PaymentMethodDto;

                if (_paymentMethodDto != null && _paymentMethodDto.PaymentMethodParameter != null)
                {
                    var id = Guid.Empty;

                    // A new parameter row is tied to the first payment method row; with no payment
                    // method rows, it gets Guid.Empty.
                    if (_paymentMethodDto.PaymentMethod.Count > 0)
                    {
                        id = _paymentMethodDto.PaymentMethod[0].PaymentMethodId;
                    }

                    var parameterRow = GetParameterByName("CreditOnAccountIsCompanyPaymentMethod");
                    if (parameterRow != null)
                    {
                        // bool.ToString gives "True" or "False", which BindData's bool.Parse reads
                        // back.
                        parameterRow.Value = IsCompanyPaymentMethod.Checked.ToString();
                    }
                    else
                    {
                        CreateParameter(_paymentMethodDto, "CreditOnAccountIsCompanyPaymentMethod", IsCompanyPaymentMethod.Checked.ToString(), id);
                    }
                }
            }
        }

        public void LoadObject(object dto)
        {
            _paymentMethodDto = dto as PaymentMethodDto;
        }

        public string ValidationGroup
        {
            get { return _validationGroup; }
            set { _validationGroup = value; }
        }

        /// <summary>
        /// Returns the first row whose Parameter column equals name, using a DataTable.Select
        /// filter, or null when none matches; the name is placed between single quotes without
        /// escaping, so it must not contain one.
        /// </summary>
        private PaymentMethodDto.PaymentMethodParameterRow GetParameterByName(string name)
        {
            var rows =
                (PaymentMethodDto.PaymentMethodParameterRow[])
                    _paymentMethodDto.PaymentMethodParameter.Select(string.Format("Parameter = '{0}'", name));
            return rows.Length > 0 ? rows[0] : null;
        }

        private void CreateParameter(PaymentMethodDto dto, string name, string value, Guid paymentMethodId)
        {
            // The new row stays detached until it is added to Rows, so the check below adds it on
            // every call; this only changes the DTO in memory.
            var r = dto.PaymentMethodParameter.NewPaymentMethodParameterRow();

            r.PaymentMethodId = paymentMethodId;
            r.Parameter = name;
            r.Value = value;
            if (r.RowState == System.Data.DataRowState.Detached)
            {
                dto.PaymentMethodParameter.Rows.Add(r);
            }

        }
    }
}
