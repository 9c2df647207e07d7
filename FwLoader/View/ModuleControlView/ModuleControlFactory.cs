/*
 * Builds the three kinds of module rows and fills the same three texts in each. The concrete
 * controls are returned through their narrower interfaces.
 */
namespace FwLoader.View.ModuleControlView
{
    /// <inheritdoc />
    public class ModuleControlFactory : IModuleControlFactory
    {
        public INoMcModuleControl CreateNoMc(string description, string prodId, string serialNum, bool isTerminator)
        {
            // The terminator flag goes in through the initializer before the texts are filled,
            // since the property is write-only.
            return _fill(new ModuleNoMcControl { IsTerminator = isTerminator }, description, prodId, serialNum);
        }

        public IMcModuleControl CreateWithMc(string description, string prodId, string serialNum)
        {
            return _fill(new ModuleWithMcControl(), description, prodId, serialNum);
        }

        public ISubModuleControl CreateWithMcSub(string description, string prodId, string serialNum)
        {
            return _fill(new ModuleWithMcSubControl(), description, prodId, serialNum);
        }

        /// <summary>
        /// Generic so each Create method gets its own control type back, not just IModuleControl.
        /// Null strings leave the placeholders, because the setters ignore null.
        /// </summary>
        private static T _fill<T>(T control, string description, string prodId, string serialNum) where T : IModuleControl
        {
            control.Description = description;
            control.ProductIdStr = prodId;
            control.SerialNumStr = serialNum;
            return control;
        }
    }
}
