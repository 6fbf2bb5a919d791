// Stand-in for the SponsorPay SDK (SponsorPay): the answer types named by the delegates in src/SponsorPay. No offer or currency ever arrives.
namespace SponsorPay
{
    public class RequestError
    {
    }

    public class SuccessfulCurrencyResponse
    {
    }
}
