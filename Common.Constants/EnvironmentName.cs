/*
 * Lists environment names numbered from 0 in declaration order, from CUBE (0) to PIAC (18).
 */
namespace Common.Constants
{
    public enum EnvironmentName
    {
        CUBE,
        IBCUBE,
        Nasskin,
        Production,
        UAT,
        Demo,
        UGANDA,
        UPG,
        Development,
        InvoicePayVAS,
        TEST,
        /// <summary>
        /// Develop is an alias of Development (8), so counting restarts after it. Live is 9, the
        /// same value as InvoicePayVAS, and LocalHost is 10, the same value as TEST.
        /// </summary>
        Develop = Development,
        Live,
        LocalHost,
        MerchantManagement,
        Staging,
        Standard,
        Prod,
        Test,
        DEVELOPMENT,
        DevEnv,
        PIAC,
    }
}
