using System.Linq;

namespace App.ScriptHosting
{
    public partial class ScriptHost
    {
        /// <summary>
        /// The value the argument names in the application's modules, or null.
        /// </summary>
        protected EvsCore.Avs.AvsValue FindAvsValue(IScriptArgument parameter)
        {
            return this.FindModuleInformation(parameter.Module)?.FindValue(parameter.Port, parameter.Category, parameter.Property);
        }

        /// <summary>
        /// The application's module of that name, or null.
        /// </summary>
        protected EvsCore.Application.IModuleInformation FindModuleInformation(string moduleName)
        {
            return ServiceLocator.Current.GetInstance<IApplicationContext>().Modules.FirstOrDefault(m => m.Name == moduleName);
        }

        /// <summary>
        /// Removes the module of that name from the application; nothing happens when there is none.
        /// </summary>
        protected void DeleteModule(string moduleName)
        {
            var module = this.FindModuleInformation(moduleName);
            if (module != null)
            {
                ServiceLocator.Current.GetInstance<IApplicationContext>().Modules.Remove(module);
            }
        }
    }
}
