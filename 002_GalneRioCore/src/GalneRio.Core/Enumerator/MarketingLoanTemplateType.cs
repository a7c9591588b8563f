/*
 * Numbers the marketing loan offer templates from 1 to 11; 0 names no template, so a default value
 * matches none.
 */
namespace GalneRio.Core.Enumerator
{
    public enum MarketingLoanTemplateType
    {
        Refinance_Save_Money = 1,
        Refinance_Cash_Available = 2,
        Refinance_Consolidation = 3,
        Refinance_Save = 4,
        Refinance_Forbearance = 5,
        Refinance_5Star = 6,
        VA_Streamline = 7,
        FHA_Streamline = 8,
        Refinance_Cash_Available_Hand = 9,
        Fha_Cash_Out_Alert = 10,
        Arm_51 = 11
    }
}
