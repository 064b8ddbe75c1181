/*
 * Builds and hands out SOAP client proxies for the MobileView API. Each proxy is configured from
 * the one host, port, user, password and secured flag that the locator holds. Each Get method
 * creates a new proxy and passes it through InitService, which validates those settings, copies
 * them into the proxy and records the proxy's host in a static set shared by all locators. The
 * matching properties call their Get method once and cache the result per locator. A static
 * certificate validation callback, registered process-wide, checks that set and a static flag to
 * decide whether a certificate name mismatch is tolerated for a request.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Security;
using SelviRio.MobiView4.Api.Service.Locator;

namespace SelviRio.MobiView4.Api.Common
{
	public class MobileViewServiceLocator
	{
		/// <summary>
		/// Static, so setting it through IgnoreSslCertificateErrors changes certificate handling
		/// for every locator and for every HttpWebRequest that the callback checks, not just for
		/// this instance.
		/// </summary>
		private static bool ignoreSslCertificateErrors = false;
		/// <summary>
		/// Hosts of every proxy initialized by any locator, compared case-insensitively; entries
		/// are only ever added. Access is locked because the validation callback can run on any
		/// thread while InitService adds hosts.
		/// </summary>
		private static readonly HashSet<string> knownHosts = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// Connection settings copied into each proxy by InitService; changing them later affects
		/// only proxies created afterwards.
		/// </summary>
		protected string host;
		protected int port;
		protected string user;
		protected string password;
		protected bool secured;

		/// <summary>
		/// Per-instance caches, each filled on the first read of its matching property.
		/// </summary>
		protected AreaAPIService areaAPIService;
		protected AssetAPIService assetAPIService;
		protected AssetBusinessStatusAPIService assetBusinessStatusAPIService;
		protected CategoryAPIService categoryAPIService;
		protected DepartmentAPIService departmentAPIService;
		protected EventAPIService eventAPIService;
		protected ExciterAPIService exciterAPIService;
		protected GroupAPIService groupAPIService;
		protected ImageAPIService imageAPIService;
		protected LocatorAPIService locatorAPIService;
		protected MeasurementApiService measurementApiService;
		protected MonitoringAPIService monitoringAPIService;
		protected PermissionAPIService permissionAPIService;
		protected RoleAPIService roleAPIService;
		protected SavedSearchApiService savedSearchApiService;
		protected SystemAPIService systemAPIService;
		protected TagAPIService tagAPIService;
		protected UserAPIService userAPIService;

		/// <summary>
		/// Write-only, with no getter, so the current value cannot be read back through this class.
		/// </summary>
		public static bool IgnoreSslCertificateErrors
		{
			set => ignoreSslCertificateErrors = value;
		}

		/// <summary>
		/// Matches default validation, which accepts only when there are no errors, unless the flag
		/// is on and the request's host was registered by InitService; then a name mismatch alone
		/// is also accepted. SslPolicyErrors is a flags value compared with ==, so a mismatch
		/// combined with chain errors, e.g. RemoteCertificateNameMismatch |
		/// RemoteCertificateChainErrors, is still rejected.
		/// </summary>
		private static bool ServerCertificateValidationCallback(object sender,
			System.Security.Cryptography.X509Certificates.X509Certificate certificate,
			System.Security.Cryptography.X509Certificates.X509Chain chain,
			SslPolicyErrors sslPolicyErrors)
		{
			if (ignoreSslCertificateErrors && IsKnownHost(sender))
			{
				return sslPolicyErrors == SslPolicyErrors.RemoteCertificateNameMismatch || sslPolicyErrors == SslPolicyErrors.None;
			}

			return sslPolicyErrors == SslPolicyErrors.None;
		}

		/// <summary>
		/// Only an HttpWebRequest sender with a RequestUri can match; any other sender yields
		/// false, so the mismatch tolerance never applies to it.
		/// </summary>
		private static bool IsKnownHost(object sender)
		{
			HttpWebRequest request = sender as HttpWebRequest;
			if (request == null || request.RequestUri == null)
			{
				return false;
			}
			lock (knownHosts)
			{
				return knownHosts.Contains(request.RequestUri.Host);
			}
		}

		/// <summary>
		/// Runs once, before the class is first used, and adds the callback to the global
		/// ServicePointManager. It therefore applies to all HTTPS connections in the application
		/// domain, including ones not made through this locator.
		/// </summary>
		static MobileViewServiceLocator()
		{
			System.Net.ServicePointManager.ServerCertificateValidationCallback += ServerCertificateValidationCallback;
		}
		public string Host
		{
			get
			{
				return host;
			}
			set
			{
				host = value;
			}
		}
		public int Port
		{
			get
			{
				return port;
			}
			set
			{
				port = value;
			}
		}

		public string User
		{
			get
			{
				return user;
			}
			set
			{
				user = value;
			}
		}
		public string Password
		{
			get
			{
				return password;
			}
			set
			{
				password = value;
			}
		}
		public bool Secured
		{
			get
			{
				return secured;
			}
			set
			{
				secured = value;
			}
		}

		/// <summary>
		/// Lazy pattern shared by all the service properties below: the proxy is built on first
		/// read with the settings current at that moment and reused afterwards. A proxy built while
		/// the settings were invalid stays cached. There is no locking, so two threads reading
		/// first may each build one.
		/// </summary>
		public AreaAPIService AreaAPIService
		{
			get
			{
				if (areaAPIService == null)
				{
					areaAPIService = GetAreaAPIService();
				}
				return areaAPIService;
			}
		}
		public AssetAPIService AssetAPIService
		{
			get
			{
				if (assetAPIService == null)
				{
					assetAPIService = GetAssetAPIService();
				}
				return assetAPIService;
			}
		}
		public AssetBusinessStatusAPIService AssetBusinessStatusAPIService
		{
			get
			{
				if (assetBusinessStatusAPIService == null)
				{
					assetBusinessStatusAPIService = GetAssetBusinessStatusAPIService();
				}
				return assetBusinessStatusAPIService;
			}
		}
		public CategoryAPIService CategoryAPIService
		{
			get
			{
				if (categoryAPIService == null)
				{
					categoryAPIService = GetCategoryAPIService();
				}
				return categoryAPIService;
			}
		}
		public DepartmentAPIService DepartmentAPIService
		{
			get
			{
				if (departmentAPIService == null)
				{
					departmentAPIService = GetDepartmentAPIService();
				}
				return departmentAPIService;
			}
		}
		public EventAPIService EventAPIService
		{
			get
			{
				if (eventAPIService == null)
				{
					eventAPIService = GetEventAPIService();
				}
				return eventAPIService;
			}
		}
		public ExciterAPIService ExciterAPIService
		{
			get
			{
				if (exciterAPIService == null)
				{
					exciterAPIService = GetExciterAPIService();
				}
				return exciterAPIService;
			}
		}
		public GroupAPIService GroupAPIService
		{
			get
			{
				if (groupAPIService == null)
				{
					groupAPIService = GetGroupAPIService();
				}
				return groupAPIService;
			}
		}
		public ImageAPIService ImageAPIService
		{
			get
			{
				if (imageAPIService == null)
				{
					imageAPIService = GetImageAPIService();
				}
				return imageAPIService;
			}
		}
		public LocatorAPIService LocatorAPIService
		{
			get
			{
				if (locatorAPIService == null)
				{
					locatorAPIService = GetLocatorAPIService();
				}
				return locatorAPIService;
			}
		}
		public MeasurementApiService MeasurementApiService
		{
			get
			{
				if (measurementApiService == null)
				{
					measurementApiService = GetMeasurementApiService();
				}
				return measurementApiService;
			}
		}
		public MonitoringAPIService MonitoringAPIService
		{
			get
			{
				if (monitoringAPIService == null)
				{
					monitoringAPIService = GetMonitoringAPIService();
				}

				return monitoringAPIService;
			}
		}
		public PermissionAPIService PermissionAPIService
		{
			get
			{
				if (permissionAPIService == null)
				{
					permissionAPIService = GetPermissionAPIService();
				}
				return permissionAPIService;
			}
		}
		public RoleAPIService RoleAPIService
		{
			get
			{
				if (roleAPIService == null)
				{
					roleAPIService = GetRoleAPIService();
				}
				return roleAPIService;
			}
		}
		public SavedSearchApiService SavedSearchApiService
		{
			get
			{
				if (savedSearchApiService == null)
				{
					savedSearchApiService = GetSavedSearchApiService();
				}
				return savedSearchApiService;
			}
		}
		public SystemAPIService SystemAPIService
		{
			get
			{
				if (systemAPIService == null)
				{
					systemAPIService = GetSystemAPIService();
				}
				return systemAPIService;
			}
		}
		public TagAPIService TagAPIService
		{
			get
			{
				if (tagAPIService == null)
				{
					tagAPIService = GetTagAPIService();
				}
				return tagAPIService;
			}
		}
		public UserAPIService UserAPIService
		{
			get
			{
				if (userAPIService == null)
				{
					userAPIService = GetUserAPIService();
				}
				return userAPIService;
			}
		}

		/// <summary>
		/// Values are stored as given; they are validated only when InitService runs.
		/// </summary>
		public MobileViewServiceLocator(string host, int port, string user, string password, bool secured)
		{
			this.host = host;
			this.port = port;
			this.user = user;
			this.password = password;
			this.secured = secured;
		}
		/// <summary>
		/// Leaves all settings at their defaults (null strings, port 0), so InitService fails until
		/// Host, Port, User and Password are set.
		/// </summary>
		public MobileViewServiceLocator()
		{
		}

		/// <summary>
		/// Returns false and leaves the proxy untouched when ValidProperties fails. Otherwise the
		/// host is registered from the proxy's Url as it stands after the four setter calls; new
		/// Uri throws if that Url is not absolute.
		/// </summary>
		public bool InitService(ApiServiceBase apiServiceBase)
		{
			bool successfulInit = true;
			if (ValidProperties())
			{
				apiServiceBase.SetCredential(user, password);
				apiServiceBase.SetHost(host);
				apiServiceBase.SetPort(port);
				apiServiceBase.SetSecured(secured);
				lock (knownHosts)
				{
					knownHosts.Add(new Uri(apiServiceBase.Url).Host);
				}
			}
			else
			{
				successfulInit = false;
			}
			return successfulInit;
		}

		private bool ValidProperties()
		{
			bool validProperties = false;
			// Port must be in 1..65535 because Math.Pow(2, 16) is 65536.0, so port 443 passes
			// while 0 and 65536 fail. A null or empty user, password or host also fails; Secured
			// is not checked.
			if (0 < port && port < Math.Pow(2, 16) && !string.IsNullOrEmpty(user) && !string.IsNullOrEmpty(password) && !string.IsNullOrEmpty(host))
			{
				validProperties = true;
			}
			return validProperties;
		}

		/// <summary>
		/// Each Get method returns a new proxy on every call and ignores InitService's result. With
		/// invalid settings the caller still gets a proxy, left with whatever Url its constructor
		/// set and without the locator's credentials.
		/// </summary>
		public SystemAPIService GetSystemAPIService()
		{
			SystemAPIService systemAPIService = new SystemAPIService();
			InitService(systemAPIService);
			return systemAPIService;
		}

		public AreaAPIService GetAreaAPIService()
		{
			AreaAPIService areaAPIService = new AreaAPIService();
			InitService(areaAPIService);
			return areaAPIService;
		}

		public AssetAPIService GetAssetAPIService()
		{
			AssetAPIService assetAPIService = new AssetAPIService();
			InitService(assetAPIService);
			return assetAPIService;
		}

		public AssetBusinessStatusAPIService GetAssetBusinessStatusAPIService()
		{
			AssetBusinessStatusAPIService assetBusinessStatusAPIService = new AssetBusinessStatusAPIService();
			InitService(assetBusinessStatusAPIService);
			return assetBusinessStatusAPIService;
		}

		public CategoryAPIService GetCategoryAPIService()
		{
			CategoryAPIService categoryAPIService = new CategoryAPIService();
			InitService(categoryAPIService);
			return categoryAPIService;
		}

		public DepartmentAPIService GetDepartmentAPIService()
		{
			DepartmentAPIService departmentAPIService = new DepartmentAPIService();
			InitService(departmentAPIService);
			return departmentAPIService;
		}

		public EventAPIService GetEventAPIService()
		{
			EventAPIService eventAPIService = new EventAPIService();
			InitService(eventAPIService);
			return eventAPIService;
		}

		public ExciterAPIService GetExciterAPIService()
		{
			ExciterAPIService exciterAPIService = new ExciterAPIService();
			InitService(exciterAPIService);
			return exciterAPIService;
		}

		public GroupAPIService GetGroupAPIService()
		{
			GroupAPIService groupAPIService = new GroupAPIService();
			InitService(groupAPIService);
			return groupAPIService;
		}

		public ImageAPIService GetImageAPIService()
		{
			ImageAPIService imageAPIService = new ImageAPIService();
			InitService(imageAPIService);
			return imageAPIService;
		}

		public LocatorAPIService GetLocatorAPIService()
		{
			LocatorAPIService locatorAPIService = new LocatorAPIService();
			InitService(locatorAPIService);
			return locatorAPIService;
		}

		public MeasurementApiService GetMeasurementApiService()
		{
			MeasurementApiService measurementApiService = new MeasurementApiService();
			InitService(measurementApiService);
			return measurementApiService;
		}

		public MonitoringAPIService GetMonitoringAPIService()
		{
			MonitoringAPIService monitoringAPIService = new MonitoringAPIService();
			InitService(monitoringAPIService);
			return monitoringAPIService;
		}

		public PermissionAPIService GetPermissionAPIService()
		{
			PermissionAPIService permissionAPIService = new PermissionAPIService();
			InitService(permissionAPIService);
			return permissionAPIService;
		}

		public RoleAPIService GetRoleAPIService()
		{
			RoleAPIService roleAPIService = new RoleAPIService();
			InitService(roleAPIService);
			return roleAPIService;
		}

		public SavedSearchApiService GetSavedSearchApiService()
		{
			SavedSearchApiService savedSearchApiService = new SavedSearchApiService();
			InitService(savedSearchApiService);
			return savedSearchApiService;
		}

		public TagAPIService GetTagAPIService()
		{
			TagAPIService tagAPIService = new TagAPIService();
			InitService(tagAPIService);
			return tagAPIService;
		}

		public UserAPIService GetUserAPIService()
		{
			UserAPIService userAPIService = new UserAPIService();
			InitService(userAPIService);
			return userAPIService;
		}

		/// <summary>
		/// Makes one real call through a fresh SystemAPIService, and a null version counts as
		/// failure. Exceptions raised by the call are not caught here and reach the caller.
		/// </summary>
		public bool CheckConnectivity()
		{
			SystemAPIService systemAPIService = GetSystemAPIService();
			String version = systemAPIService.getMobileViewVersion();
			bool isConnectionOk = !(version == null);
			return isConnectionOk;
		}
	}
}
