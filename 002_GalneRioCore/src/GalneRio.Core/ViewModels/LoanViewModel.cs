/*
 * Backs a loan details screen. It loads one loan's summary from the local store into bindable
 * string properties, lets the user switch into an edit mode, checks that the property address and
 * cell phone are filled in, and saves edits first to a remote service and then back to the local
 * store. LoadData has to run before editing, because it fills LoanNumber and the address fields.
 * The constructor only fills LoanNumbers and sets the read-only state. EditTapCommand drives a
 * two-step cycle: the first tap enters edit mode, and the next tap calls SaveMyAccount. The screen
 * returns to read-only only after validation and the service call both succeed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using GalneRio.Core.Enumerator;
using GalneRio.Core.Services;
using GalneRio.Core.Models;
using Xamarin.Forms;
using System.ComponentModel;
using System.Collections.ObjectModel;
using GalneRio.Core.Utilities;
using Plugin.InputKit.Shared.Validations;
using GalneRio.DAL.LOCAL;
using GalneRio.LocalData;
using GalneRio.Utilities;

namespace GalneRio.Core.ViewModels
{
    /// <summary>
    /// Implements INotifyPropertyChanged directly rather than through a base class, so the
    /// PropertyChanged event and OnPropertyChanged below are how bound controls learn of changes.
    /// </summary>
    public class LoanViewModel : INotifyPropertyChanged
    {
        private string token = string.Empty;
        /// <summary>
        /// Used for the loan number list in the constructor and for the remote save in
        /// SaveMyAccount.
        /// </summary>
        readonly ILoanServices _services;
        /// <summary>
        /// Shared by SaveMyAccount for its read. loadLoanSummary builds its own local instance
        /// instead, and SaveMyAccount replaces this one before writing.
        /// </summary>
        LocalDataManager localDataManager = new LocalDataManager();
        /// <summary>
        /// Filled once in the constructor from the service's loan numbers and not refreshed
        /// afterwards.
        /// </summary>
        ObservableCollection<string> _loanNumbers = new ObservableCollection<string>();
        public ObservableCollection<string> LoanNumbers => this._loanNumbers;

        /// <summary>
        /// Error messages start empty, so bound labels show nothing until Validate runs.
        /// </summary>
        private string _streetErrorMessage = "";
        private string _zipErrorMessage = "";
        private string _cityErrorMessage = "";
        private string _cellPhoneErrorMessage = "";
        private string _homePhoneErrorMessage = "";

        /// <summary>
        /// Calls GetLoanNumbers synchronously, so a slow or throwing service delays or fails
        /// construction. The initial state is read-only: Enabled keeps its default false, setting
        /// SaveEnabled false also turns PkrColor white through its setter, and the button text
        /// reads EDIT.
        /// </summary>
        public LoanViewModel(ILoanServices services)
        {
            _services = services;
            _services.GetLoanNumbers().ForEach(name => _loanNumbers.Add(name));

            //Set Default Controls Editable/True
            EditText = "EDIT";
            SaveEnabled = false;
            EditEnabled = true;
            BdrColor = Color.Transparent;

            // The command only calls EditMyAccount, which reads SaveEnabled to decide between
            // entering edit mode and saving.
            editTapCommand = new Command(() => EditMyAccount());
        }

        /// <summary>
        /// Resets IsValid to true, then runs each field check. Any check that finds an empty value
        /// sets IsValid false and sets its message, so the result is true only when street, city,
        /// zip and cell phone are all non-empty. The checks don't stop early, so every failing
        /// field gets its message in one pass. Example: street "1 Main", city "", zip "75001" and
        /// cell "" give false, with the city and cell phone messages set.
        /// </summary>
        public Boolean Validate()
        {
            // Must come first, because the checks only ever lower IsValid. Without the reset, a
            // failure from an earlier pass would keep Validate returning false.
            this.ClearValidation();

            ValidateStreet();
            ValidateCity();
            ValidateZip();
            ValidateCellPhone();

           return this.IsValid;
        }

        /// <summary>
        /// Null and empty both fail, here and in the three checks below. Whitespace-only text
        /// passes, because IsNullOrEmpty does not trim.
        /// </summary>
        private void ValidateStreet()
        {
            if (String.IsNullOrEmpty(this.PropertyStreet))
            {
                this.StreetErrorMessage = "Please enter your Street Address";
                this.IsValid = false;
            }
            else
            {
                // Clearing on success removes a message left by an earlier failed pass.
                this.StreetErrorMessage = String.Empty;
            }
        }
        private void ValidateCity()
        {
            if (String.IsNullOrEmpty(this.PropertyCity))
            {
                this.CityErrorMessage = "Please enter your City";
                this.IsValid = false;
            }
            else
            {
                this.CityErrorMessage = String.Empty;
            }
        }
        private void ValidateZip()
        {
            if (String.IsNullOrEmpty(this.PropertyZipCode))
            {
                this.ZipErrorMessage = "Please enter your Zip Code";
                this.IsValid = false;
            }
            else
            {
                this.ZipErrorMessage = String.Empty;
            }
        }
        private void ValidateCellPhone()
        {
            if (String.IsNullOrEmpty(this.CellPhone))
            {
                this.CellPhoneErrorMessage = "Please enter your Cell Phone";
                this.IsValid = false;
            }
            else
            {
                this.CellPhoneErrorMessage = String.Empty;
            }
        }

        /// <summary>
        /// Sets the shared pass flag back to true and blanks the street message. The city, zip and
        /// cell phone messages are set or cleared by their own checks in the same Validate run.
        /// </summary>
        private void ClearValidation()
        {
            this.IsValid = true;
            this.StreetErrorMessage = String.Empty;
        }

        /// <summary>
        /// A two-state toggle keyed on SaveEnabled. In the read-only state a tap enters edit mode;
        /// in the edit state the same tap saves instead. A failed save leaves SaveEnabled true, so
        /// the next tap tries to save again.
        /// </summary>
        void EditMyAccount()
        {
            if (SaveEnabled == true)
            {
                SaveMyAccount();
            }
            else
            {
                // Sent before the flags change. A subscriber registered for the "SetFocus" message
                // with a string sender receives "MyLoans" as that sender.
                MessagingCenter.Send<string>("MyLoans", "SetFocus");
                // This branch runs only while SaveEnabled is false, and SaveEnabled is kept equal
                // to Enabled. So Enabled normally goes from false to true here, and SaveEnabled
                // becomes true and EditEnabled false.
                Enabled = !Enabled;
                SaveEnabled = Enabled;
                EditEnabled = !SaveEnabled;
                EditText = "SAVE";
                // BdrColor's getter derives the color from Enabled, so this assignment mainly
                // raises the change notification. The getter already returns LightGray once
                // Enabled is true.
                BdrColor = Color.LightGray;
            }
        }

        public INavigation Navigation { get; set; }

        public ICommand EditTapCommand
        {
            get { return editTapCommand; }
        }
        /// <summary>
        /// Any exception from loading is logged and turned into an alert instead of propagating to
        /// the awaiting caller. Properties assigned before the failure keep their new values.
        /// </summary>
        public async Task LoadData()
        {
            try
            {
                await loadLoanSummary();
            }
            catch (Exception ex)
            {
                UserUtil.WriteLog("LoanSummary - LoanViewMOdel.LoadData()", LogLevel.Error, $"Error msg: {ex.Message}");
                // The alert is posted to the main thread, because the catch may run after an await
                // on a background thread, and UI work must happen on the main thread.
                Device.BeginInvokeOnMainThread(async () =>
                        await ErrorHandler.DisplayAlert(new ErrorObject("Error", Resources.TALDARENStringResource.LoanSummaryError, "OK", "Cancel"))
                   );
            }
        }

        /// <summary>
        /// Reads the token and loan number from UserUtil, then the locally stored record for that
        /// number. When no record exists, every display property keeps its previous value and
        /// nothing is reported.
        /// </summary>
        private async Task loadLoanSummary()
        {
            token = await UserUtil.GetToken();
            // LoanNumber is set before the lookup and stays set even when no record is found, so a
            // later save uses this number.
            LoanNumber = await UserUtil.GetLoanNumber();

            LocalDataManager localDataManager = new LocalDataManager();
            LoanDataLD loanSummary = await localDataManager.GetLoanDataLOCAL(LoanNumber);
            if (loanSummary != null)
            {
                Attention = loanSummary.Attention;
                BorrowerFullName = loanSummary.BorrowerFullName;
                NextPaymentDue = loanSummary.NextPaymentDue;
                LastPaymentDate = loanSummary.LastPaymentDate;
                // Amounts become currency strings in the current culture, e.g. 1234.5 shows as
                // $1,234.50 under en-US. Only these strings are kept here, not the numeric values.
                TotalDue = loanSummary.TotalDue.ToString("C");
                PreviousPaymentReceived = loanSummary.PreviousPaymentReceived.ToString("C");
                PendingPayment = loanSummary.PendingPayment.ToString("C");
                LienType = loanSummary.LienType;
                LoanTerm = loanSummary.LoanTerm;
                PropertyStreet = loanSummary.PropertyStreet;
                PropertyCity = loanSummary.PropertyCity;
                PropertyState = loanSummary.PropertyState;
                PropertyZipCode = loanSummary.PropertyZipCode;
                MailingStreet = loanSummary.MailingStreet;
                MailingCity = loanSummary.MailingCity;
                MailingState = loanSummary.MailingState;
                MailingZipCode = loanSummary.MailingZipCode;
                // Runs after the street, city, state and zip assignments above, because both
                // formatters read the bound properties, not loanSummary.
                FullAddress = FormatPropertyAddress();
                FullMailingAddress = FormatMailingAddress();
                HomePhone = loanSummary.HomePhone;
                WorkPhone = loanSummary.WorkPhone;
                CellPhone = loanSummary.CellPhone;
                Fax = loanSummary.Fax;
                OriginalLoanAmount = loanSummary.OrigLoanAmount.ToString("C");
                UnpaidPrincipalBal = loanSummary.UnpaidPrincipalBal.ToString("C");
                EscrowBal = loanSummary.EscrowBal.ToString("C");
                LoanOrigDate = loanSummary.LoanOrigDate;
                FirstPaymentDate = loanSummary.FirstPaymentDate;
                // Uses plain ToString, so the text depends on the field's type and the current
                // culture.
                LoanMaturityDate = loanSummary.LoanMaturityDate.ToString();
                // "P" multiplies by 100 and adds a percent sign, so a stored 0.045 displays as
                // about 4.50 %, and a stored 4.5 would display as 450 %.
                CurrentInterestRate = loanSummary.CurrentInterestRate.ToString("P");
                QuickPay = loanSummary.QuickPay;
            }
        }
        /// <summary>
        /// Starts from the street and appends each later part with ", " only when that part is
        /// non-empty. Example: street "12 Oak St", city "", state "TX", zip "75001" gives "12 Oak
        /// St, TX, 75001". The street itself is not checked, so an empty street with a city
        /// "Dallas" gives ", Dallas".
        /// </summary>
        string FormatPropertyAddress()
        {
            string fullAddress = string.Empty;

            fullAddress = PropertyStreet;

            if (!string.IsNullOrEmpty(PropertyCity))
            {
                fullAddress = fullAddress + ", " + PropertyCity;
            }
            if (!string.IsNullOrEmpty(PropertyState))
            {
                fullAddress = fullAddress + ", " + PropertyState;
            }
            if (!string.IsNullOrEmpty(PropertyZipCode))
            {
                fullAddress = fullAddress + ", " + PropertyZipCode;
            }

            return fullAddress;
        }
        /// <summary>
        /// Same rule as FormatPropertyAddress, applied to the mailing parts. With every later part
        /// empty, it returns the mailing street as is, which may be null.
        /// </summary>
        string FormatMailingAddress()
        {
            string fullAddress = string.Empty;

            fullAddress = MailingStreet;

            if (!string.IsNullOrEmpty(MailingCity))
            {
                fullAddress = fullAddress + ", " + MailingCity;
            }
            if (!string.IsNullOrEmpty(MailingState))
            {
                fullAddress = fullAddress + ", " + MailingState;
            }
            if (!string.IsNullOrEmpty(MailingZipCode))
            {
                fullAddress = fullAddress + ", " + MailingZipCode;
            }

            return fullAddress;
        }
        /// <summary>
        /// Does anything only when Validate passes. Otherwise it returns and the view stays in edit
        /// mode with the field messages shown. It sends the edit to the service first and writes
        /// locally only after the service returns true, so a rejected save leaves local data
        /// unchanged. Being async void, its exceptions are not handed back to EditMyAccount.
        /// </summary>
        async void SaveMyAccount()
        {

            if (Validate())
            {
                // The service payload carries the property address, attention line and phone
                // numbers. Mailing address and borrower name are not sent, though they are written
                // locally below.
                Models.LoanEdit editloan = new Models.LoanEdit();

                editloan.LoanNumber = LoanNumber;
                editloan.Attention = Attention;
                editloan.Street = PropertyStreet;
                editloan.City = PropertyCity;
                editloan.State = PropertyState;
                editloan.ZipCode = PropertyZipCode;
                editloan.HomePhone = HomePhone;
                editloan.WorkPhone = WorkPhone;
                editloan.CellPhone = CellPhone;
                editloan.Fax = Fax;

                // A false result keeps edit mode active, so the user can tap again to retry with
                // the same values.
                if (!await _services.SaveLoanEditData(editloan))
                {
                    await ErrorHandler.DisplayAlert(new ErrorObject("Error", Resources.TALDARENStringResource.MyAccountSaveError, "OK", "Cancel"));
                    return;
                }

                // Starts from the stored record when one exists, so fields not copied below, such
                // as balances and dates, keep their stored values. A new empty record is used when
                // none is found.
                LoanDataLD loanData = await localDataManager.GetLoanDataLOCAL(LoanNumber) ?? new LoanDataLD();

                loanData.LoanNumber = LoanNumber;
                loanData.BorrowerFullName = BorrowerFullName;
                loanData.Attention = Attention;
                loanData.PropertyStreet = PropertyStreet;
                loanData.PropertyCity = PropertyCity;
                loanData.PropertyState = PropertyState;
                loanData.PropertyZipCode = PropertyZipCode;
                loanData.HomePhone = HomePhone;
                loanData.WorkPhone = WorkPhone;
                loanData.CellPhone = CellPhone;
                loanData.Fax = Fax;
                loanData.MailingStreet = MailingStreet;
                loanData.MailingCity = MailingCity;
                loanData.MailingState = MailingState;
                loanData.MailingZipCode = MailingZipCode;

                localDataManager = new LocalDataManager();
                // Joins all four parts unconditionally, unlike FormatPropertyAddress. With an
                // empty state this gives "12 Oak St, Dallas, , 75001".
                FullAddress = PropertyStreet + ", " + PropertyCity + ", " + PropertyState + ", " + PropertyZipCode;
                await localDataManager.PopulateLoansLD(loanData);
                UserUtil.LongAlert(Resources.TALDARENStringResource.EditLoanConfirm);
                // Returns to the read-only state set by the constructor. Setting SaveEnabled false
                // here also turns PkrColor white.
                Enabled = false;
                SaveEnabled = false;
                EditEnabled = true;
                EditText = "EDIT";
                BdrColor = Color.Transparent;


            }



        }

        /// <summary>
        /// Maps Enabled to a border color with the same rule as the BdrColor getter: Transparent
        /// when false, LightGray when true.
        /// </summary>
        Color SetBorderColor()
        {
            if (Enabled == false)
            {
                return Color.Transparent;
            }
            else
            {
                return Color.LightGray;
            }
        }

        #region Properties

        string fullAddress;
        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value is unchanged,
        /// because the call sits outside the if. The similar data setters below behave the same
        /// way.
        /// </summary>
        public string FullAddress
        {
            get
            {
                return fullAddress;
            }

            set
            {
                if (fullAddress != value)
                    fullAddress = value;
                OnPropertyChanged("FullAddress");
            }
        }

        string fullMailingAddress;
        public string FullMailingAddress
        {
            get
            {
                return fullMailingAddress;
            }

            set
            {
                if (fullMailingAddress != value)
                    fullMailingAddress = value;
                OnPropertyChanged("FullMailingAddress");
            }
        }

        /// <summary>
        /// Builds a new list from Models.States.states on each read, so adding to or removing from
        /// the returned list does not change that source.
        /// </summary>
        public IList<string> States => Models.States.states.ToList();

        private List<Loan> _loanData;

        public List<Loan> LoanData
        {
            get { return _loanData; }
            set
            {
                _loanData = value;
                OnPropertyChanged("LoanData");
            }
        }

        private string _nextPaymentDue;

        public string NextPaymentDue
        {
            get
            {
                return _nextPaymentDue;
            }

            set
            {
                if (_nextPaymentDue != value)
                    _nextPaymentDue = value;
                OnPropertyChanged("NextPaymentDue");
            }
        }

        private string _lastPaymentDate;

        public string LastPaymentDate
        {
            get
            {
                return _lastPaymentDate;
            }

            set
            {
                if (_lastPaymentDate != value)
                    _lastPaymentDate = value;
                OnPropertyChanged("LastPaymentDate");
            }
        }

        private string _totalDue;

        public string TotalDue
        {
            get
            {
                return _totalDue;
            }

            set
            {
                if (_totalDue != value)
                    _totalDue = value;
                OnPropertyChanged("TotalDue");
            }
        }

        private string _previousPaymentReceived;

        public string PreviousPaymentReceived
        {
            get
            {
                return _previousPaymentReceived;
            }

            set
            {
                if (_previousPaymentReceived != value)
                    _previousPaymentReceived = value;
                OnPropertyChanged("PreviousPaymentReceived");
            }
        }

        private string _pendingPayment;

        public string PendingPayment
        {
            get
            {
                return _pendingPayment;
            }

            set
            {
                if (_pendingPayment != value)
                    _pendingPayment = value;
                OnPropertyChanged("PendingPayment");
            }
        }

        private string _loanNumber;

        /// <summary>
        /// Set from UserUtil in loadLoanSummary. It is the key for both the service edit and the
        /// local record in SaveMyAccount.
        /// </summary>
        public string LoanNumber
        {
            get
            {
                return _loanNumber;
            }

            set
            {
                if (_loanNumber != value)
                    _loanNumber = value;
                OnPropertyChanged("LoanNumber");
            }
        }

        private string _lienType;

        public string LienType
        {
            get
            {
                return _lienType;
            }

            set
            {
                if (_lienType != value)
                    _lienType = value;
                OnPropertyChanged("LienType");
            }
        }

        private string _loanTerm;

        public string LoanTerm
        {
            get
            {
                return _loanTerm;
            }

            set
            {
                if (_loanTerm != value)
                    _loanTerm = value;
                OnPropertyChanged("LoanTerm");
            }
        }

        private string _mailingStreet;

        public string MailingStreet
        {
            get
            {
                return _mailingStreet;
            }

            set
            {
                if (_mailingStreet != value)
                    _mailingStreet = value;
                OnPropertyChanged("MailingStreet");
            }
        }

        private string _mailingCity;

        public string MailingCity
        {
            get
            {
                return _mailingCity;
            }

            set
            {
                if (_mailingCity != value)
                    _mailingCity = value;
                OnPropertyChanged("MailingCity");
            }
        }

        private string _mailingState;

        public string MailingState
        {
            get
            {
                return _mailingState;
            }

            set
            {
                if (_mailingState != value)
                    _mailingState = value;
                OnPropertyChanged("MailingState");
            }
        }

        private string _mailingZipCode;

        public string MailingZipCode
        {
            get
            {
                return _mailingZipCode;
            }

            set
            {
                if (_mailingZipCode != value)
                    _mailingZipCode = value;
                OnPropertyChanged("MailingZipCode");
            }
        }
        private string homephone;

        public string HomePhone
        {
            get
            {
                return homephone;
            }

            set
            {
                if (homephone != value)
                    homephone = value;
                OnPropertyChanged("HomePhone");
            }
        }
        private string workphone;

        public string WorkPhone
        {
            get
            {
                return workphone;
            }

            set
            {
                if (workphone != value)
                    workphone = value;
                OnPropertyChanged("WorkPhone");
            }
        }
        private string cellphone;

        public string CellPhone
        {
            get
            {
                return cellphone;
            }

            set
            {
                if (cellphone != value)
                    cellphone = value;
                OnPropertyChanged("CellPhone");
            }
        }
        private string fax;

        public string Fax
        {
            get
            {
                return fax;
            }

            set
            {
                if (fax != value)
                    fax = value;
                OnPropertyChanged("Fax");
            }
        }

        private bool _isValid;

        /// <summary>
        /// Plain flag with no change notification. ClearValidation raises it to true and the field
        /// checks only lower it; Validate returns whatever is left.
        /// </summary>
        public bool IsValid
        {
            get { return _isValid; }
            set { _isValid = value; }
        }

        private string propertyAddress;

        public string PropertyAddress
        {
            get
            {
                return propertyAddress;
            }

            set
            {
                if (propertyAddress != value)
                    propertyAddress = value;
                OnPropertyChanged("PropertyAddress");
            }
        }

        private string _propertyStreet;

        public string PropertyStreet
        {
            get
            {
                return _propertyStreet;
            }

            set
            {
                if (_propertyStreet != value)
                    _propertyStreet = value;
                OnPropertyChanged("PropertyStreet");
            }
        }

        private string _propertyCity;

        public string PropertyCity
        {
            get
            {
                return _propertyCity;
            }

            set
            {
                if (_propertyCity != value)
                    _propertyCity = value;
                OnPropertyChanged("PropertyCity");
            }
        }

        private string _propertyState;

        public string PropertyState
        {
            get
            {
                return _propertyState;
            }

            set
            {
                if (_propertyState != value)
                    _propertyState = value;
                OnPropertyChanged("PropertyState");
            }
        }

        private string _propertyZipCode;

        public string PropertyZipCode
        {
            get
            {
                return _propertyZipCode;
            }

            set
            {
                if (_propertyZipCode != value)
                    _propertyZipCode = value;
                OnPropertyChanged("PropertyZipCode");
            }
        }

        private string _mailingAddress;

        public string MailingAddress
        {
            get
            {
                return _mailingAddress;
            }

            set
            {
                if (_mailingAddress != value)
                    _mailingAddress = value;
                OnPropertyChanged("MailingAddress");
            }
        }

        private string _originalLoanAmount;

        public string OriginalLoanAmount
        {
            get
            {
                return _originalLoanAmount;
            }

            set
            {
                if (_originalLoanAmount != value)
                    _originalLoanAmount = value;
                OnPropertyChanged("OriginalLoanAmount");
            }
        }

        private string _unpaidPrincipalBal;

        public string UnpaidPrincipalBal
        {
            get
            {
                return _unpaidPrincipalBal;
            }

            set
            {
                if (_unpaidPrincipalBal != value)
                    _unpaidPrincipalBal = value;
                OnPropertyChanged("UnpaidPrincipalBal");
            }
        }

        private string _escrowBal;

        public string EscrowBal
        {
            get
            {
                return _escrowBal;
            }

            set
            {
                if (_escrowBal != value)
                    _escrowBal = value;
                OnPropertyChanged("EscrowBal");
            }
        }

        private string _loanOrigDate;

        public string LoanOrigDate
        {
            get
            {
                return _loanOrigDate;
            }

            set
            {
                if (_loanOrigDate != value)
                    _loanOrigDate = value;
                OnPropertyChanged("LoanOrigDate");
            }
        }

        private string _firstPaymentDate;

        public string FirstPaymentDate
        {
            get
            {
                return _firstPaymentDate;
            }

            set
            {
                if (_firstPaymentDate != value)
                    _firstPaymentDate = value;
                OnPropertyChanged("FirstPaymentDate");
            }
        }

        private string _loanMaturityDate;

        public string LoanMaturityDate
        {
            get
            {
                return _loanMaturityDate;
            }

            set
            {
                if (_loanMaturityDate != value)
                    _loanMaturityDate = value;
                OnPropertyChanged("LoanMaturityDate");
            }
        }

        private string _currentInterestRate;

        public string CurrentInterestRate
        {
            get
            {
                return _currentInterestRate;
            }

            set
            {
                if (_currentInterestRate != value)
                    _currentInterestRate = value;
                OnPropertyChanged("CurrentInterestRate");
            }
        }

        private string attention;
        public string Attention
        {
            get
            {
                return attention;
            }

            set
            {
                if (attention != value)
                    attention = value;
                OnPropertyChanged("Attention");
            }
        }


        bool enabled;

        /// <summary>
        /// Drives edit mode: BdrColor's getter reads it, and EditMyAccount flips it and copies it
        /// into SaveEnabled.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return enabled;
            }

            set
            {
                enabled = value;
                OnPropertyChanged("Enabled");
            }
        }

        Color bdrColor;

        /// <summary>
        /// The getter ignores the stored bdrColor and derives the color from Enabled. The setter
        /// stores a value and raises a notification, so bindings re-read that derived color.
        /// </summary>
        public Color BdrColor
        {
            get
            {
                if (Enabled == false)
                {
                    return Color.Transparent;
                }
                else
                {
                    return Color.LightGray;
                }
            }

            set
            {
                bdrColor = value;
                OnPropertyChanged("BdrColor");
            }
        }

        bool saveenabled;

        /// <summary>
        /// Also sets PkrColor: black while saving is possible, white otherwise. EditMyAccount reads
        /// this flag to choose between entering edit mode and saving.
        /// </summary>
        public bool SaveEnabled
        {
            get
            {
                return saveenabled;
            }

            set
            {
                saveenabled = value;
                PkrColor = SaveEnabled ? Color.Black : Color.White;
                OnPropertyChanged("SaveEnabled");
            }
        }

        bool editEnabled;

        public bool EditEnabled
        {
            get
            {
                return editEnabled;
            }

            set
            {
                editEnabled = value;
                OnPropertyChanged("EditEnabled");
            }
        }

        Color pkrColor;

        public Color PkrColor
        {
            get
            {
                return pkrColor;
            }

            set
            {
                pkrColor = value;
                OnPropertyChanged("PkrColor");
            }
        }

        string editText;

        public string EditText
        {
            get
            {
                return editText;
            }

            set
            {
                editText = value;
                OnPropertyChanged("EditText");
            }
        }

        string borrowerFullName;

        public string BorrowerFullName
        {
            get
            {
                return borrowerFullName;
            }

            set
            {
                borrowerFullName = value;
                OnPropertyChanged("BorrowerFullName");
            }
        }

        int quickPay;

        /// <summary>
        /// Copied from the local record as an int. Nothing in this class interprets its value.
        /// </summary>
        public int QuickPay
        {
            get
            {
                return quickPay;
            }

            set
            {
                quickPay = value;
                OnPropertyChanged("QuickPay");
            }
        }

        /// <summary>
        /// Created once in the constructor. EditTapCommand exposes it without a setter, so bindings
        /// always get the same instance.
        /// </summary>
        ICommand editTapCommand;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the name when it is omitted. The setters here pass explicit
        /// names, which must match the property names for bindings to refresh.
        /// </summary>
        protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Unlike the data setters above, the error message setters raise PropertyChanged only when
        /// the value actually changes.
        /// </summary>
        public string StreetErrorMessage
        {
            get { return _streetErrorMessage; }
            set
            {
                if (_streetErrorMessage != value)
                {
                    _streetErrorMessage = value;
                    OnPropertyChanged("StreetErrorMessage");
                }
            }
        }

        public string ZipErrorMessage
        {
            get { return _zipErrorMessage; }
            set
            {
                if (_zipErrorMessage != value)
                {
                    _zipErrorMessage = value;
                    OnPropertyChanged("ZipErrorMessage");
                }
            }
        }

        public string CityErrorMessage
        {
            get { return _cityErrorMessage; }
            set
            {
                if (_cityErrorMessage != value)
                {
                    _cityErrorMessage = value;
                    OnPropertyChanged("CityErrorMessage");
                }
            }
        }
        public string CellPhoneErrorMessage
        {
            get { return _cellPhoneErrorMessage; }
            set
            {
                if (_cellPhoneErrorMessage != value)
                {
                    _cellPhoneErrorMessage = value;
                    OnPropertyChanged("CellPhoneErrorMessage");
                }
            }
        }
        public string HomePhoneErrorMessage
        {
            get { return _homePhoneErrorMessage; }
            set
            {
                if (_homePhoneErrorMessage != value)
                {
                    _homePhoneErrorMessage = value;
                    OnPropertyChanged("HomePhoneErrorMessage");
                }
            }
        }
        #endregion


    }
}
