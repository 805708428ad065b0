/*
 * Talks to a remote plate-list service over HTTP and keeps a local copy of a blacklist and a
 * whitelist file in sync. Most request methods serialize a small JSON body, usually just the
 * device id from settings, put the settings token in the shared client's bearer header and run the
 * call through the exception handler. InitOnlineLprData drives the sync: it validates the user,
 * then for each list fetches the push id and file info, downloads the file only when the stored
 * date differs, saves it to the database and hands the stored copy to the helper. Login writes the
 * token that the later authorized calls read.
 */
using Evvatra.Models;
using Evvatra.Views;
using Evvatra.Interfaces;
using Evvatra.Data;
using Evvatra.Infrastructure;
using XLabs.Ioc;
using Xamarin.Forms;
using System;
using System.Threading.Tasks;
using Plugin.Clipboard;
using System.Text;
using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json.Linq;
using Evvatra.ViewModels;

namespace Evvatra.Services
{

	public class OnlineLprService : IOnlineLprService
	{
		/// <summary>
		/// One client serves every request, so its default Authorization header is replaced before
		/// each authorized call rather than set per request.
		/// </summary>
		private readonly HttpClient client = new HttpClient();
		/// <summary>
		/// The base address comes from the EVVATRA_SERVICE_URL environment variable when it is set,
		/// otherwise from the built-in default; endpoint paths are appended with a leading slash,
		/// so the value should not end in one.
		/// </summary>
		private readonly string serviceUrl = Environment.GetEnvironmentVariable("EVVATRA_SERVICE_URL") ?? "https://lpr.midanex.example/Service/api";
		private readonly ISettings settings;
		private readonly IExceptionTaskHandler exceptionTaskHandler;
		private readonly INavigation navigation;
		private readonly PlateDatabase database;
		private readonly IOnlineLprHelper lprHelper;

		public OnlineLprService(
			ISettings settings,
			IExceptionTaskHandler exceptionTaskHandler,			
			INavigation navigation,
			PlateDatabase database,			
			IOnlineLprHelper lprHelper
			)
		{			
			this.navigation = navigation;
			this.settings = settings;
			this.exceptionTaskHandler = exceptionTaskHandler;
			this.database = database;
			this.lprHelper = lprHelper;
			// The two-minute timeout (0 h, 2 min, 0 s) applies to every request, file downloads
			// included.
			client.Timeout = new TimeSpan(0, 2, 0);
		}

		public async Task ShowLoginView(Action loginClosed)
		{
			// The view model's success callback is set to loginClosed so the caller learns when
			// login completes; the cast assumes the resolver returns a LoginViewModel.
			var logInView = new LoginView
			{
				BindingContext = Resolver.Resolve<LoginViewModel>()
			};

			(logInView.BindingContext as LoginViewModel).OnLoginSucceeded = loginClosed;		

			await navigation.PushModalAsync(logInView);
		}

		public async Task<bool> Login(string userName, string password, string uniqueDeviceId, string pushId)
		{			
			var jsonRequestContent = JsonConvert.SerializeObject(new
			{
				UserName = userName,
				Password = password,
				DeviceId = uniqueDeviceId,
				PushId = pushId
			});			
			var data = new StringContent(jsonRequestContent, Encoding.UTF8, "application/json");
			// No login prompt on failure because this is the login call itself; errors are still
			// shown to the user.
			using (var response = await exceptionTaskHandler.ExecuteInExceptionWrapper(async () => await client.PostAsync(serviceUrl + "/Account/LoginMobile", data), showMessage: true, showLoginOnFail: false))
			{
				if (!response.IsSuccessStatusCode)
				{
					return false;
				}

				var responseContent = await response.Content.ReadAsStringAsync();

				// The token is kept in settings so later calls can send it as the bearer value,
				// and SaveSettings persists both fields; a body without "token" leaves the token
				// null.
				settings.Token = JObject.Parse(responseContent).Value<string>("token");
				settings.IsAdmin = JObject.Parse(responseContent).Value<bool>("isAdmin");				
				await settings.SaveSettings();
				return true;
			}
		}		

		public async Task<AccountInfoViewModel> GetAccountInfo(bool showErrorMessage)
		{
			client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", settings.Token);
			// Any non-success status yields null, so callers must treat null as "no account info".
			using (var response = await exceptionTaskHandler.ExecuteInExceptionWrapper(() => client.GetAsync(serviceUrl + "/Account/AccountInfo"),
				showMessage: showErrorMessage))
			{
				if (!response.IsSuccessStatusCode)
				{
					return null;
				}

				var responseContent = await response.Content.ReadAsStringAsync();

				return JsonConvert.DeserializeObject<AccountInfoViewModel>(responseContent);
			}
		}

		public async Task<byte[]> DownloadFile(LprPurposeType purposeType, bool retry, bool showMessage, bool showLogin)
		{
			var jsonRequestContent = JsonConvert.SerializeObject(new
			{
				DeviceId = settings.DeviceId
			});			
			var data = new StringContent(jsonRequestContent, Encoding.UTF8, "application/json");
			// Every purpose type other than Whitelist maps to the Blacklist endpoint.
			var api = purposeType == LprPurposeType.Whitelist ? "Whitelist" : "Blacklist";
			client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", settings.Token);
			// When retry is true the handler gets an action that calls this method again with the
			// same arguments; that call's result is not returned to this caller.
			using (var response = await exceptionTaskHandler.ExecuteInExceptionWrapper(() => client.PostAsync($"{serviceUrl}/{api}/DownloadFile", data),
				retry ? (System.Action)(async () => await DownloadFile(purposeType, retry, showMessage, showLogin)) : null,
				showMessage: showMessage,
				showLoginOnFail: showLogin))
			{
				if (!response.IsSuccessStatusCode)
				{
					return null;
				}

				return await response.Content.ReadAsByteArrayAsync();
			}
		}

		public async Task<string> GetAdminPushId(LprPurposeType purposeType, bool retry, bool showMessage, bool showLogin)
		{
			var jsonRequestContent = JsonConvert.SerializeObject(new
			{
				DeviceId = settings.DeviceId
			});
			var data = new StringContent(jsonRequestContent, Encoding.UTF8, "application/json");
			var api = purposeType == LprPurposeType.Whitelist ? "Whitelist" : "Blacklist";
			client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", settings.Token);
			using (var response = await exceptionTaskHandler.ExecuteInExceptionWrapper(() => client.PostAsync($"{serviceUrl}/{api}/GetAdminPushId", data),
				retry ? (System.Action)(async () => await GetAdminPushId(purposeType, retry, showMessage, showLogin)) : null,
				showMessage: showMessage,
				showLoginOnFail: showLogin))
			{
				if (!response.IsSuccessStatusCode)
				{
					return null;
				}

				var responseContent = await response.Content.ReadAsStringAsync();

				// Returns null when the body has no "pushId" field.
				return JObject.Parse(responseContent).Value<string>("pushId");
			}
		}

		public async Task<FileInfoViewModel> GetFileInfo(LprPurposeType purposeType, bool retry, bool showMessage, bool showLogin)
		{
			var jsonRequestContent = JsonConvert.SerializeObject(new
			{
				DeviceId = settings.DeviceId
			});
			var data = new StringContent(jsonRequestContent, Encoding.UTF8, "application/json");
			var api = purposeType == LprPurposeType.Whitelist ? "Whitelist" : "Blacklist";
			client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", settings.Token);
			using (var response = await exceptionTaskHandler.ExecuteInExceptionWrapper(() => client.PostAsync($"{serviceUrl}/{api}/FileInfo", data),
				retry ? (System.Action)(async () => await GetFileInfo(purposeType, retry, showMessage, showLogin)) : null,
				showMessage: showMessage,
				showLoginOnFail: showLogin))
			{
				if (!response.IsSuccessStatusCode)
				{
					return null;
				}

				var responseContent = await response.Content.ReadAsStringAsync();

				// The body is mapped onto FileInfoViewModel; its DateUtc is what
				// DifferentFileVersions compares against the stored file.
				return JsonConvert.DeserializeObject<FileInfoViewModel>(responseContent);
			}
		}

		public async Task<bool> ValidateUser()
		{
			var jsonRequestContent = JsonConvert.SerializeObject(new
			{
				DeviceId = settings.DeviceId
			});
			var data = new StringContent(jsonRequestContent, Encoding.UTF8, "application/json");			
			client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", settings.Token);
			using (var response = await exceptionTaskHandler.ExecuteInExceptionWrapper(() => client.PostAsync($"{serviceUrl}/Account/ValidateUser", data),
				showMessage: true,
				showLoginOnFail: false))
			{
				// Only the status code matters; the body is ignored.
				return response.IsSuccessStatusCode;
			}
		}

		public async Task InitOnlineLprData()
		{
			// When not logged in, nothing is fetched and the helper keeps whatever lists it
			// already holds.
			if (!lprHelper.IsLoggedIn)
			{
				return;
			}

			if (!await ValidateUser())
			{
				// A user the server rejects has both lists wiped, locally and in the helper.
				ClearLprData();
				return;
			}

			// The two lists are synced one after the other, blacklist first.
			await UpdateLprFileData(LprPurposeType.Blacklist);
			await UpdateLprFileData(LprPurposeType.Whitelist);
		}

		public void ClearLprData()
		{
			// Each list is overwritten with an empty push id and no content or file info, and the
			// helper gets an empty model.
			database.SaveLprFile(LprPurposeType.Blacklist, string.Empty, null, null);
			lprHelper.Blacklist = new LpFileModel();

			database.SaveLprFile(LprPurposeType.Whitelist, string.Empty, null, null);
			lprHelper.Whitelist = new LpFileModel();
		}

		public LpFileModel GetLprFile(LprPurposeType purposeType)
		{
			var lprFile = database.GetLprFile(purposeType);

			if (lprFile == null)
			{
				return null;
			}

			return new LpFileModel
			{
				Content = lprFile.Content == null ? string.Empty : Encoding.UTF8.GetString(lprFile.Content, 0, lprFile.Content.Length),
				PuhId = lprFile.PuhId,
				PurposeType = lprFile.PurposeType,
				DateUtc = lprFile.DateUtc,
				Name = lprFile.Name
			};
		}

		public async Task Logout(string token)
		{
			var jsonRequestContent = JsonConvert.SerializeObject(new
			{
				DeviceId = settings.DeviceId
			});
			var data = new StringContent(jsonRequestContent, Encoding.UTF8, "application/json");
			// Uses the token passed in, not settings.Token, so the caller chooses which session to
			// end.
			client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
			using (var response = await exceptionTaskHandler.ExecuteInExceptionWrapper(() => client.PostAsync(serviceUrl + "/Account/LogoutMobile", data),
				showLoginOnFail: false,
				showMessage: false))
			{
				if (!response.IsSuccessStatusCode)
				{
					return;
				}

				//do not remove token from settings
				//on login these fill be updated or removed
			}
		}

		public async Task<bool> Add(dynamic plateLocation)
		{
			// plateLocation is dynamic and serialized as-is, so its shape decides the JSON the
			// server receives.
			var jsonRequestContent = JsonConvert.SerializeObject(plateLocation);
			StringContent data = new StringContent(jsonRequestContent, Encoding.UTF8, "application/json");
			using (var response = await exceptionTaskHandler.ExecuteInExceptionWrapper(() => client.PostAsync(serviceUrl + "/Plates", data),
				showLoginOnFail: false,
				showMessage: false))
			{
				if (!response.IsSuccessStatusCode)
				{
					return false;
				}

				return true;
			}
		}

		public async Task<bool> IsUploaded(dynamic plateLocation)
		{
			var jsonRequestContent = JsonConvert.SerializeObject(plateLocation);
			StringContent data = new StringContent(jsonRequestContent, Encoding.UTF8, "application/json");
			using (var response = await exceptionTaskHandler.ExecuteInExceptionWrapper(() => client.PostAsync(serviceUrl + "/Plates/IsUploaded", data),
				showLoginOnFail: false, showMessage: false))
			{
				if (!response.IsSuccessStatusCode)
				{
					return false;
				}

				var content = await response.Content.ReadAsStringAsync();
				// A failed request also returns false, so callers cannot tell "not uploaded" from
				// "request failed".
				return JObject.Parse(content).Value<bool>("isUploaded");
			}
		}

		private async Task UpdateLprFileData(LprPurposeType purposeType)
		{
			// All three calls pass false for retry, message and login, so the sync runs without
			// prompting the user.
			string pushId = await GetAdminPushId(purposeType, false, false, false);
			var fileInfo = await GetFileInfo(purposeType, false, false, false);
			var oldFile = GetLprFile(purposeType);

			// If the server returned no file info but a dated file is stored, this is true and the
			// download result is saved with a null fileInfo, replacing the stored copy.
			if (DifferentFileVersions(oldFile, fileInfo))
			{
				var fileContent = await DownloadFile(purposeType, false, false, false);
				database.SaveLprFile(purposeType, pushId, fileContent, fileInfo);
			}

			// Rereads from the database so the helper gets exactly what is stored; a missing row
			// becomes an empty model.
			var lprFile = GetLprFile(purposeType);

			if (purposeType == LprPurposeType.Blacklist)
			{
				lprHelper.Blacklist = lprFile == null ? new LpFileModel() : lprFile;
			}
			else if (purposeType == LprPurposeType.Whitelist)
			{
				lprHelper.Whitelist = lprFile == null ? new LpFileModel() : lprFile;
			}
		}

		/// <summary>
		/// Worked cases: no server info and a stored date gives true; no server info and no stored
		/// date gives false; server info with a missing or undated stored file gives true;
		/// otherwise the dates are compared, e.g. stored 10:00 versus server 10:05 gives true.
		/// </summary>
		private bool DifferentFileVersions(LpFileModel oldFile, FileInfoViewModel fileInfo)
		{			
			if (fileInfo == null)
			{
				if (oldFile != null && oldFile.DateUtc.HasValue)
				{
					return true;
				}
				
				return false;
			}

			if (oldFile == null || !oldFile.DateUtc.HasValue)
			{
				return true;
			}

			return oldFile.DateUtc.Value != fileInfo.DateUtc;			
		}
	}
}
