// Stand-in for the enumerations of the outside QiwiApiSharp library (not served by any registry):
// only the two types the model library's Qiwi entities use, with the values the Qiwi wallet API sends.
namespace QiwiApiSharp.Enumerations
{
    /// <summary>
    /// Currencies by their ISO 4217 numeric code.
    /// </summary>
    public enum Currency
    {
        RUB = 643,
        USD = 840,
        EUR = 978,
        KZT = 398
    }

    public enum PaymentStatus
    {
        WAITING,
        SUCCESS,
        ERROR
    }
}
