namespace Common.Constants
{
    public enum OrderStatus
    {
        Overpaid,
        PartialPayment,
        Unpaid,
    }
}
