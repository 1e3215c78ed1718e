/*
 * View model behind the licence status control. Setting ServerPath starts CheckLicenceAsync, which
 * resolves the SharePoint web URL, asks the licence server for the tenant's status through
 * CheckTenantAsync, then loads the licence and derives Status from its products. Each setter
 * raises PropertyChanged, so bound UI updates as each step completes. Overlapping checks share one
 * CancellationTokenSource: a new check cancels the previous one, and only a check that was not
 * superseded clears IsLoading. Activate opens the tenant activation page using the TenantId found
 * by the last check.
 */
using RallaVik.SharePoint.WebServices.Licensing;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Windows.Input;
using System.Linq;
using System.Net.Http;
using System.Net;

namespace RallaVik.Migration.Common.UI.Controls
{
    public class LicenceStatusViewModel : INotifyPropertyChanged
    {
        #region Fields

        private string _serverPath;
        private LicenceStatus _status;
        private TenantStatus _tenantStatus;
        private Licensing.Licence _licence;
        private Licensing.Product _validProduct;
        private Licensing.Product _expiredProduct;
        /// <summary>
        /// Belongs to the most recent check. A newer call cancels and replaces it, which tells
        /// older checks to stop and to leave IsLoading alone.
        /// </summary>
        private System.Threading.CancellationTokenSource _tokenSource;
        /// <summary>
        /// Stays false until the first check runs, so that first check skips the delay.
        /// </summary>
        private bool _isInit;
        private Guid _tenantId;
        /// <summary>
        /// Starts true, so the control shows loading until the first check finishes.
        /// </summary>
        private bool _isLoading = true;

        private RelayCommand _activateCommand;
        private RelayCommand _refreshCommand;

        #endregion

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Commands

        public ICommand ActivateCommand
        {
            get
            {
                return _activateCommand ?? (_activateCommand =
                           new RelayCommand(x => { Activate(); }));
            }
        }

        public ICommand RefreshCommand
        {
            get
            {
                return _refreshCommand ?? (_refreshCommand =
                           new RelayCommand(async x =>
                           {
                               // A delay of 0 makes a manual refresh run at once instead of
                               // waiting.
                               await CheckLicenceAsync(0);
                           }));
            }
        }

        #endregion

        #region Methods

        private void Activate()
        {
            // TenantId is only filled in by CheckTenantAsync, so activation does nothing until a
            // check has found a tenant.
            if (this.TenantId == Guid.Empty)
            {
                return;
            }

            var serverUri = new Uri(this.ServerPath);

            var serverPath = serverUri.GetComponents(UriComponents.SchemeAndServer, UriFormat.SafeUnescaped);

            // The format appends directly after LicenceServerSetting.Url, so that value needs a
            // trailing slash for the path to join correctly; the finished URL is handed to
            // Process.Start.
            Process.Start(string.Format("{0}account/login/?loginaction=activatetenant&tenantid={1}&tenanturl={2}", LicenceServerSetting.Url, this.TenantId, serverPath));
        }

        #endregion

        #region Properties

        public string ServerPath
        {
            get { return _serverPath; }
            set
            {
                _serverPath = value;
                this.IsLoading = true;
                OnPropertyChanged("ServerPath");
                // Runs without being awaited, so the setter returns at once and the check's
                // results arrive through later property changes.
                _ = CheckLicenceAsync();
            }
        }

        public Licensing.Licence Licence
        {
            get { return _licence; }
            set
            {
                _licence = value;
                OnPropertyChanged("Licence");
            }
        }

        public Licensing.Product ValidProduct
        {
            get { return _validProduct; }
            set
            {
                _validProduct = value;
                OnPropertyChanged("ValidProduct");
            }
        }

        public Licensing.Product ExpiredProduct
        {
            get { return _expiredProduct; }
            set
            {
                _expiredProduct = value;
                OnPropertyChanged("ExpiredProduct");
            }
        }

        public Guid TenantId
        {
            get { return _tenantId; }
            set
            {
                _tenantId = value;
                OnPropertyChanged("TenantId");
            }
        }

        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                OnPropertyChanged("IsLoading");
            }
        }

        public LicenceStatus Status
        {
            get { return _status; }
            set
            {
                _status = value;
                OnPropertyChanged("Status");
            }
        }

        public TenantStatus TenantStatus
        {
            get { return _tenantStatus; }
            set
            {
                _tenantStatus = value;
                OnPropertyChanged("TenantStatus");
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// With the default delay, rapid ServerPath edits each cancel the pending check during its
        /// wait, so only the value left standing after the wait is checked.
        /// </summary>
        private async Task CheckLicenceAsync(int delay = 1500)
        {
            _tokenSource?.Cancel();
            _tokenSource?.Dispose();
            _tokenSource = new System.Threading.CancellationTokenSource();
            var cancellationToken = _tokenSource.Token;

            try
            {
                if (_isInit && delay > 0)
                {
                    await Task.Delay(1500);
                    // A newer call cancelled this token during the wait, so this check stops
                    // before doing any work.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                    }
                }

                _isInit = true;

                var uri = new Uri(this.ServerPath);
                if (!uri.IsAbsoluteUri || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
                {
                    this.Status = LicenceStatus.Unknown;
                    return;
                }

                // Clears the results of any earlier check, so a stale product or tenant id is not
                // shown while this one runs.
                this.IsLoading = true;
                this.Status = LicenceStatus.Unknown;
                this.TenantStatus = TenantStatus.Unknown;
                this.ValidProduct = null;
                this.ExpiredProduct = null;
                this.TenantId = Guid.Empty;

                // GetContextInfo runs on a thread-pool thread so the UI thread is not blocked. The
                // web URL it returns, not ServerPath, is used for the tenant and licence lookups.
                var webUrl = await Task.Run(() => SharePoint.Utilities.SPOUtility.GetContextInfo(ServerPath).d.GetContextWebInformation.WebFullUrl);
                this.TenantStatus = await CheckTenantAsync(webUrl);

                // A tenant reported as NotFound is treated as unlicensed without fetching a
                // licence, while Unknown still goes on to the licence lookup.
                if (this.TenantStatus == TenantStatus.NotFound)
                {
                    this.Status = LicenceStatus.Unlicensed;
                    return;
                }

                // The token passed to Task.Run cancels the work if it has not started yet, and the
                // check after GetLicence discards a result fetched for a superseded check.
                this.Licence = await Task.Run(() =>
                {
                    var license = Licensing.LicenceManager.GetLicence(webUrl, true);

                    if (cancellationToken.IsCancellationRequested)
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                    }

                    return license;
                }, cancellationToken);

                if (this.Licence == null)
                {
                    this.Status = LicenceStatus.Unknown;
                    return;
                }

                // Both lookups consider only products whose code is in ProductCodes. A valid
                // product takes priority, so a licence with one expired and one current matching
                // product counts as Licensed.
                this.ValidProduct = this.Licence.Products.FirstOrDefault(l => Licensing.LicenceManager.ProductCodes.Contains(l.Code) && !l.IsExpired);
                this.ExpiredProduct = this.Licence.Products.FirstOrDefault(l => Licensing.LicenceManager.ProductCodes.Contains(l.Code) && l.IsExpired);

                if (this.ValidProduct != null)
                {
                    this.Status = LicenceStatus.Licensed;
                }
                else if (this.ExpiredProduct != null)
                {
                    this.Status = LicenceStatus.Expired;
                }
                else
                {
                    this.Status = LicenceStatus.Unlicensed;
                }
            }
            catch (OperationCanceledException)
            {
                // A superseded check leaves all state to the newer check that replaced it.
                return;
            }
            catch (Exception)
            {
                // Any other failure from the lookups leaves Status as Unknown instead of
                // propagating.
                this.Status = LicenceStatus.Unknown;
            }
            finally
            {
                // Only the check that still owns the token clears IsLoading; a cancelled one
                // leaves it true for the check that replaced it.
                if (!cancellationToken.IsCancellationRequested)
                {
                    this.IsLoading = false;
                }
            }
        }

        /// <summary>
        /// Sets TenantId as a side effect, then queries api/tenants/{id}/status on the licence
        /// server. It returns Unknown when no tenant id is found or on any exception, including the
        /// 15-second timeout.
        /// </summary>
        public async Task<TenantStatus> CheckTenantAsync(string webUrl)
        {
            try
            {
                this.TenantId = await Task.Run(() => SharePoint.Utilities.SPOUtility.GetTenantId(webUrl));
                if (this.TenantId == Guid.Empty)
                {
                    return TenantStatus.Unknown;
                }

                // Requests go through the system proxy, authenticated with the current user's
                // default network credentials.
                var proxy = WebRequest.GetSystemWebProxy();
                proxy.Credentials = CredentialCache.DefaultNetworkCredentials;

                HttpClientHandler httpHandler = new HttpClientHandler() { Proxy = proxy };

                using (var client = new HttpClient(httpHandler))
                {
                    client.BaseAddress = new Uri(LicenceServerSetting.Url);

                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

                    //Set the time-out for the call to the server to 15 seconds.
                    client.Timeout = TimeSpan.FromSeconds(15);

                    var response = await client.GetAsync($"api/tenants/{this.TenantId}/status");
                    // The response body is deserialized directly as the TenantStatus value.
                    var responseContent = await response.Content.ReadAsAsync<TenantStatus>();

                    return responseContent;
                }
            }
            catch
            {
                return TenantStatus.Unknown;
            }
        }

        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
