/*
 * Carries the validation outcome for one address field: whether it is valid, which field it is,
 * and the message to show.
 */
namespace EPiServer.Business.WineStore.Objects
{
    public class ValidateAddressResult
    {
        public bool IsValid { get; set; }
        public string FieldName { get; set; }
        public string Message { get; set; }
    }
}
