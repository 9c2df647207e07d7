/*
 * Registers the application's interface-to-implementation bindings with Ninject; Program loads
 * this module into its kernel and then resolves the main presenter, which pulls the rest of the
 * graph through these bindings. Bindings marked InSingletonScope give every resolution from the
 * same kernel one shared instance. The others create a new instance each time they are resolved,
 * which covers the factories, the view and the presenter.
 */
using FwLoader.Presentation;
using FwLoader.Presentation.ChooseFileControl;
using FwLoader.Presentation.ModuleControl;
using FwLoader.Services.FirmwareRepository;
using FwLoader.Services.FirmwareRepoFinder;
using FwLoader.Services.Tools.Dialogs;
using FwLoader.Services.Tools.FileReader;
using FwLoader.View;
using FwLoader.View.ModuleControlView;
using FwLoaderCore;
using FwLoaderCore.ECat.Slave;
using FwLoaderCore.ECat.Slave.EEPROM;
using FwLoaderCore.PCap;
using FwLoaderCore.RalsatoBus;
using Ninject.Modules;
using ZENRIVAN.Tools.Time;


namespace FwLoader
{
	internal class FirmwareNinjectModule : NinjectModule
	{
		public override void Load()
		{
			Bind<IMainFormView>().To<MainFormView>();
			Bind<IMainFormPresenter>().To<MainFormPresenter>();

			Bind<IFirmwareRepoFactory>().To<FirmwareRepoFactory>();
			// Singleton, so every presenter or factory that needs the repository finder works with
			// the same instance.
			Bind<IFirmwareRepoFinder>().To<FirmwareRepoFinder>().InSingletonScope();

			Bind<IAdapterService>().To<AdapterService>().InSingletonScope();
			Bind<ICommunicatorsFactory>().To<CommunicatorsFactory>();
			Bind<IEepromInterfacesFactory>().To<EepromInterfacesFactory>();
			Bind<IEthercatSlavesFactory>().To<EthercatSlavesFactory>();
			Bind<IEcatBusHandlerFactory>().To<EcatBusHandlerFactory>();

			Bind<IModuleControlFactory>().To<ModuleControlFactory>();
			Bind<IModuleControlPresenterFactory>().To<SlaveControlPresenterFactory>();

			Bind<IChooseFileControlPresenterFactory>().To<ChooseFileControlPresenterFactory>();

			// Program resolves this and stores it in ThreadService.TimeService, so components
			// resolving ITimeService from the kernel get that same object.
			Bind<ITimeService>().To<TimeService>().InSingletonScope();

			// Fully qualified so the class inside the FileReader namespace is named explicitly.
			Bind<IFileReader>().To<Services.Tools.FileReader.FileReader>().InSingletonScope();
			Bind<IDialogsService>().To<DialogsService>().InSingletonScope();
		}
	}
}
