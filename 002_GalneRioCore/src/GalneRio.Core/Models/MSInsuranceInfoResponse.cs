/*
 * Insurance data for a loan. InsuranceInfoDTO holds a list of InsuranceInfoDetail records, and
 * MSInsuranceInfoLoanResponse wraps one such DTO as the Result of its generic base.
 */
using System;
using System.Collections.Generic;

namespace GalneRio.Core.Models
{
    public class InsuranceInfoDTO
    {
        public IList<InsuranceInfoDetail> InsuranceInfos { get; set; }
    }

    public class InsuranceInfoDetail
    {
        public string InsProvider { get; set; }
        public string InsProvider2 { get; set; }
        public string InsAddress { get; set; }
        public string InsAddress2 { get; set; }
        public string InsAddress3 { get; set; }
        public string InsCity { get; set; }
        public string InsState { get; set; }
        public string InsZip { get; set; }
        public string InsPhone { get; set; }
        public string InsPolNum { get; set; }
        public DateTime? InsLastPaymentDate { get; set; }
        public DateTime? InsExpDate { get; set; }
        public string InsStyCode { get; set; }
        public string InsDescription { get; set; }
        public bool InsEscAcc { get; set; }
        public bool HasOptionalIns { get; set; }

    }

    public class MSInsuranceInfoLoanResponse : MSResponseBase<InsuranceInfoDTO>
    {
        /// <summary>
        /// The only constructor takes the DTO, so the type has no parameterless constructor and
        /// callers must always pass one, null included.
        /// </summary>
        public MSInsuranceInfoLoanResponse(InsuranceInfoDTO dto)
        {
            Result = dto;
        }
    }

    /// <summary>
    /// Adds no members, so an instance can stand wherever an InsuranceInfoDetail is expected.
    /// </summary>
    public class InsuranceInfoDetailDTO : InsuranceInfoDetail
    {
        
    }

}
