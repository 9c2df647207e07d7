/*
 * The entry point sets up WinForms rendering and builds the Ninject kernel from
 * FirmwareNinjectModule. It then publishes the time service and hands control to the main
 * presenter's Run.
 */
using FwLoader.Presentation;
using FwLoaderCore;
using Ninject;
using ZENRIVAN.Tools.Time;
using System;
using System.Windows.Forms;

namespace FwLoader
{
    static class Program
    {
        /// <summary>
        /// Главная точка входа для приложения.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // Must run before any window is created, since WinForms rejects this call afterwards.
            Application.SetCompatibleTextRenderingDefault(false);

            StandardKernel ninjectKernel = new StandardKernel(new FirmwareNinjectModule());

            // Assigned before the presenter is resolved, so anything built during resolution or
            // Run already sees the kernel's time service.
            ThreadService.TimeService = ninjectKernel.Get<ITimeService>();

            IMainFormPresenter presenter = ninjectKernel.Get<IMainFormPresenter>();
            presenter.Run();
        }
    }
}
