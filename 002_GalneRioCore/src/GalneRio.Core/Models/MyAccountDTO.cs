/*
 * Account profile data. MyAccountDTO carries login-level fields and holds an Entity with borrower
 * record details, plus a SecQuestionsInfo with the stored security questions and answers.
 */
using System;
using System.Collections.Generic;

namespace GalneRio.Core.Models
{
    public class MyAccountDTO
    {
        public Entity Entity { get; set; }
        public string UserName { get; set; }
        public string Email { get; set; }
        public bool IsAccountLocked { get; set; }
        public bool IsMsAccountApproved { get; set; }
        public SecQuestionsInfo SecQuestionsInfo { get; set; }
        /// <summary>
        /// Typed as object, so any value can land here and readers must check or cast it before
        /// use; the same holds for the other object members in this file.
        /// </summary>
        public object CellPhoneNumber { get; set; }
        public object HomePhoneNumber { get; set; }
        /// <summary>
        /// Separate from Entity.FullName; nothing here keeps the two equal.
        /// </summary>
        public string FullName { get; set; }
    }
    public class Entity
    {
        public int BorrowerInfoId { get; set; }
        public string AspnetUserId { get; set; }
        public string FullName { get; set; }
        public string Ssn { get; set; }
        public string Last4Ssn { get; set; }
        public bool GeneralEmailOptIn { get; set; }
        public object LoanEmailOptIn { get; set; }
        public bool TermAndConditionAcception { get; set; }
        /// <summary>
        /// Non-nullable, so an absent date reads as DateTime.MinValue, whereas EmailConfirmDate and
        /// PhoneConfirmDate below use null for no date.
        /// </summary>
        public DateTime TermAndConditionAcceptionDate { get; set; }
        public string RegisterUniqueId { get; set; }
        public int AccountStatusId { get; set; }
        public bool IsActive { get; set; }
        public string CreateBy { get; set; }
        public DateTime CreateDate { get; set; }
        public string ModifiedBy { get; set; }
        public DateTime ModifiedDate { get; set; }
        public object CellPhone { get; set; }
        public int AddressVerifiedType { get; set; }
        public DateTime? EmailConfirmDate { get; set; }
        public DateTime? PhoneConfirmDate { get; set; }
        public object HomePhone { get; set; }
        public object HomePhoneConfirmDate { get; set; }
        public object AspnetUser { get; set; }
        /// <summary>
        /// The elements are untyped objects, so whoever reads a loan must cast or inspect it.
        /// </summary>
        public List<object> BorrowerLoan { get; set; }
    }
    /// <summary>
    /// Three fixed question and answer slots rather than a list; adding a fourth means adding a new
    /// pair of properties.
    /// </summary>
    public class SecQuestionsInfo
    {
        public int UserExtendedPasswordQuestionInfoId { get; set; }
        public string AspnetUserId { get; set; }
        public string PasswordQuestion1 { get; set; }
        public string PasswordAnswer1 { get; set; }
        public string PasswordQuestion2 { get; set; }
        public string PasswordAnswer2 { get; set; }
        public string PasswordQuestion3 { get; set; }
        public string PasswordAnswer3 { get; set; }
        public string CreateBy { get; set; }
        public DateTime CreateDate { get; set; }
        public string ModifiedBy { get; set; }
        public DateTime ModifiedDate { get; set; }
        public object AspnetUser { get; set; }
    }
}
