/*
 * Connects a registered-users widget to the server. It builds a WebcallDataSource whose command
 * asks for the registered users of the current application, and names a .dat file per server item.
 */
using System;
using static Pelvedor.Environment;
using Pelvedor.Services;
using Pelvedor.IoC;
using MitaDex;

namespace Pelvedor.Widgets
{
    [DataConnector("InternalCCRegisteredUsers")]
    class CCRegisteredUsersDataConnector : DataConnector<IDataSource>, ISupportsApplicationItem
    {
        public ApplicationItem ApplicationItem { get; set; }

        protected override string MakeKey(ApplicationItem properties)
        {
            return $"rewards__{properties.Id}";
        }

        protected override IDataSource MakeDataSource(ApplicationItem properties)
        {
            if (ServiceLocator.Default.Resolve<IApplicationService>().CurrentApplication == null)
            {
                return null;
            }

            // The file name uses ServerId, while the command itself uses only the current
            // application's id.
            return new WebcallDataSource(GenerateCommand, "RegisteredUsers", $"files/customercard/{properties.ServerId}_info.dat", true);
        }


        private string GenerateCommand()
        {
            // The command needs a server id even though it doesn't use it, so items without one
            // get an empty command.
            if (!ApplicationItem.ServerId.HasValue)
            {
                Log.Warning("Cannot retrieve campaigns because no valid server side application item could be found.");
                return string.Empty;
            }

            var appService = ServiceLocator.Default.Resolve<IApplicationService>();
            return $"GetRegisteredUsers([{appService.CurrentApplication.Id}])";
        }
    }
}
