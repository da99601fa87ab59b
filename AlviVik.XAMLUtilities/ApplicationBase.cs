/*
 * An Application subclass that, on startup, registers its style entries' resources, merges the
 * default style's dictionary, and then either shuts down because another instance holds the named
 * mutex or shows an optional splash screen. Its settings are read and written through static
 * PropertyUpdatePropertyData descriptors. Change notification is routed to a
 * NotifyPropertyChangedBase built in the constructor. A debugging switch can also put the managed
 * heap size into the main window title once a second.
 */
namespace AlviVik.XAMLUtilities
{
	using System.ComponentModel;
	using System.Windows;
	using System.Windows.Threading;

	public class ApplicationBase : Application, IHasDataSource, INotifyPropertyChanged
	{
		public ApplicationBase()
		{
			// The PropertyChanged event and IHasDataSource.PropertyChangedStore both hand out this
			// object, so it is created before anything else in the constructor.
			dataSource = new NotifyPropertyChangedBase(this);
			DefaultStyleID = "Default";
			TemplatesDirectory = "Templates";
		}

		private NotifyPropertyChangedBase dataSource;

		private void ApplicationBase_Startup(object sender, StartupEventArgs e)
		{
			OnStartup(e);
		}

		public static PropertyUpdatePropertyData SingleInstanceMutexProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(ApplicationBase), "SingleInstanceMutex");
		[CallUpdateMethod]
		public System.Threading.Mutex SingleInstanceMutex
		{
			get { return SingleInstanceMutexProperty.GetPropertyValue(this, ref _SingleInstanceMutex); }
			set { SingleInstanceMutexProperty.UpdatePropertyValue(this, ref _SingleInstanceMutex, value); }
		}
		private System.Threading.Mutex _SingleInstanceMutex;
		protected void UpdateSingleInstanceMutex()
		{
			// The Mutex constructor asks for initial ownership; when a mutex of that name already
			// exists in another process, this thread does not get it, and the WaitOne(0) test in
			// OnStartup detects that.
			SingleInstanceMutex = new System.Threading.Mutex(true, SingleInstanceApplicationIdentifier);
		}

		public static PropertyUpdatePropertyData TrackMemoryUsageProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(ApplicationBase), "TrackMemoryUsage");
		[CallOnChangedMethod]
		public bool TrackMemoryUsage
		{
			get { return TrackMemoryUsageProperty.GetPropertyValue(this, ref _TrackMemoryUsage); }
			set { TrackMemoryUsageProperty.UpdatePropertyValue(this, ref _TrackMemoryUsage, value); }
		}
		private bool _TrackMemoryUsage;
		protected void OnTrackMemoryUsageChanged()
		{
			if (TrackMemoryUsage && timer == null)
			{
				// Ticks every second at Background priority; GetTotalMemory(true) forces a
				// collection before measuring, and "#,#" groups digits, so 1234567 bytes shows as
				// 1,234,567 with the current culture's separator.
				timer = new DispatcherTimer(System.TimeSpan.FromSeconds(1), DispatcherPriority.Background,
				delegate { MainWindow.Title = System.GC.GetTotalMemory(true).ToString("#,#"); },
				Dispatcher.CurrentDispatcher);
				timer.Start();
			}
			else if (timer != null)
			{
				// Turning tracking off stops the timer and clears the field, so a later switch-on
				// builds a new one.
				timer.Stop();
				timer = null;
			}
		}
		private DispatcherTimer timer;

		protected override void OnStartup(StartupEventArgs e)
		{
			base.OnStartup(e);

			// Every style entry adds its resources first; only then is the entry named by
			// DefaultStyleID looked up and its dictionary merged. A null ID, or an ID with no
			// matching entry, merges nothing.
			foreach (var entry in StyleEntries)
				entry.AddResourcesToOwner();

			if (DefaultStyleID != null)
			{
				var entry = StyleEntries.FindByID(DefaultStyleID);
				if (entry != null)
					Resources.MergedDictionaries.Add(entry.Dictionary);
			}

			// WaitOne(0) returns at once: true when this thread owns or can take the mutex, false
			// when another process holds it. A null mutex skips the single-instance check
			// entirely.
			if (SingleInstanceMutex != null && !SingleInstanceMutex.WaitOne(0))
			{
				// The handle is closed before the optional message box and Shutdown, so this
				// instance keeps no hold on the mutex while the message is open.
				SingleInstanceMutex.Close();
				if (SingleInstanceMessage != null)
				{
					var result = MessageBox.Show(SingleInstanceMessage, "Already running");
					System.Console.WriteLine(result);
				}
				Shutdown();
			}
			else
			{
				// Only the instance that keeps running shows the splash screen; Show(true) lets
				// WPF close it automatically once the application has loaded. SplashScreenImage
				// names an image resource in the assembly.
				if (SplashScreenImage != null)
				{
					var splash = new SplashScreen(SplashScreenImage);
					splash.Show(true);
				}
			}
		}

		public static PropertyUpdatePropertyData SplashScreenImageProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(ApplicationBase), "SplashScreenImage");
		public string SplashScreenImage
		{
			get { return SplashScreenImageProperty.GetPropertyValue(this, ref _SplashScreenImage); }
			set { SplashScreenImageProperty.UpdatePropertyValue(this, ref _SplashScreenImage, value); }
		}
		private string _SplashScreenImage;

		public static PropertyUpdatePropertyData SingleInstanceApplicationIdentifierProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(ApplicationBase), "SingleInstanceApplicationIdentifier");
		[DependentProperty("SingleInstanceMutex")]
		public string SingleInstanceApplicationIdentifier
		{
			get { return SingleInstanceApplicationIdentifierProperty.GetPropertyValue(this, ref _SingleInstanceApplicationIdentifier); }
			set { SingleInstanceApplicationIdentifierProperty.UpdatePropertyValue(this, ref _SingleInstanceApplicationIdentifier, value); }
		}
		private string _SingleInstanceApplicationIdentifier;

		public static PropertyUpdatePropertyData SingleInstanceMessageProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(ApplicationBase), "SingleInstanceMessage");
		public string SingleInstanceMessage
		{
			get { return SingleInstanceMessageProperty.GetPropertyValue(this, ref _SingleInstanceMessage); }
			set { SingleInstanceMessageProperty.UpdatePropertyValue(this, ref _SingleInstanceMessage, value); }
		}
		private string _SingleInstanceMessage;


		#region IHasDataSource Members

		/// <summary>
		/// Explicit implementations keep these members off the public surface; PropertyChanged
		/// subscribers are stored on dataSource, not on this object.
		/// </summary>
		IDataSource IHasDataSource.PropertyChangedStore { get { return dataSource; } }
		event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
		{
			add { dataSource.PropertyChanged += value; }
			remove { dataSource.PropertyChanged -= value; }
		}

		#endregion

		public static PropertyUpdatePropertyData TemplatesDirectoryProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(ApplicationBase), "TemplatesDirectory");
		public string TemplatesDirectory
		{
			get { return TemplatesDirectoryProperty.GetPropertyValue(this, ref _TemplatesDirectory); }
			set { TemplatesDirectoryProperty.UpdatePropertyValue(this, ref _TemplatesDirectory, value); }
		}
		private string _TemplatesDirectory;

		public static PropertyUpdatePropertyData DefaultStyleIDProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(ApplicationBase), "DefaultStyleID");
		public string DefaultStyleID
		{
			get { return DefaultStyleIDProperty.GetPropertyValue(this, ref _DefaultStyleID); }
			set { DefaultStyleIDProperty.UpdatePropertyValue(this, ref _DefaultStyleID, value); }
		}
		private string _DefaultStyleID;

		public static PropertyUpdatePropertyData StyleEntriesProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(ApplicationBase), "StyleEntries");
		[OwnedList]
		[Lazy]
		public IndexedObservableList<StyleEntry> StyleEntries
		{
			get { return StyleEntriesProperty.GetPropertyValue(this, ref _StyleEntries); }
			set { StyleEntriesProperty.UpdatePropertyValue(this, ref _StyleEntries, value); }
		}
		private IndexedObservableList<StyleEntry> _StyleEntries;
	}
}
