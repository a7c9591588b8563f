/*
 * View model for one search result. The constructor copies the bureau id, name, SSN, date of
 * birth, address parts and search number into get-only properties. MaskedSSN and FullAddress are
 * recomputed from these on each read. TapClose pops the page through the INavigation passed in, so
 * that argument must not be null.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace GalneRio.Core.ViewModels
{
    /// <summary>
    /// The identity a LexisNexis search was made for, shown on LexisNexisResultsView
    /// </summary>
    public class LexisNexisResultsViewModel : INotifyPropertyChanged
    {
        #region Property
        public event PropertyChangedEventHandler PropertyChanged;
        public INavigation Navigation { get; set; }

        public int BureauId { get; }
        public string Name { get; }
        public string SSN { get; }
        public DateTime? DOB { get; }
        public string Address { get; }
        public string City { get; }
        public string State { get; }
        public string Zip { get; }
        public string SearchNumber { get; }

        /// <summary>
        /// Keeps the last four characters: a value ending in 6789 gives XXX-XX-6789. A null value
        /// or one under four characters gives an empty string.
        /// </summary>
        public string MaskedSSN => string.IsNullOrEmpty(SSN) || SSN.Length < 4 ? string.Empty : "XXX-XX-" + SSN.Substring(SSN.Length - 4);
        /// <summary>
        /// Null parts format as empty text, so a missing City and Zip give "A, , S ".
        /// </summary>
        public string FullAddress => string.Format("{0}, {1}, {2} {3}", Address, City, State, Zip);

        private ICommand tapClose;
        public ICommand TapClose => tapClose;
        #endregion

        #region Constructor
        public LexisNexisResultsViewModel(INavigation navigation, int BureauId, string Name, string SSN, DateTime? DOB, string Address, string City, string State, string Zip, string SearchNumber)
        {
            Navigation = navigation;
            this.BureauId = BureauId;
            this.Name = Name;
            this.SSN = SSN;
            this.DOB = DOB;
            this.Address = Address;
            this.City = City;
            this.State = State;
            this.Zip = Zip;
            this.SearchNumber = SearchNumber;

            // The async lambda lets the command start ClosePage without the caller awaiting the
            // pop.
            tapClose = new Command(async () => await ClosePage());
        }
        #endregion

        #region Private methods
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public async Task ClosePage()
        {
            await Navigation.PopAsync();
        }
        #endregion
    }
}
