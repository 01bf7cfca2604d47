/*
 * Starts or stops one Windows service picked by command-line flags, returning 0 on success and -1
 * when there are no arguments or anything throws. CommandLine holds the flags as a
 * case-insensitive set and fixes the target once, and Main maps that target to a service name.
 */
using Fenrevel.RennoVex.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceProcess;

namespace ServiceManager
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            var commandLine = new CommandLine(args);

            if(!commandLine.Any())
            {
                return -1;
            }

            try
            {
                using var service = new ServiceController(GetService(commandLine.Target));

                // Without -start the service is stopped, so any other arguments mean stop.
                commandLine.IsStart.IfElse(service.Start, service.Stop);
                
                return 0;
            }
            catch
            {
                return -1;
            }
        }        

        private static string GetService(ServiceTarget target)
        {
            return target switch
            {
                ServiceTarget.IntelliView => ServiceNames.IntelliViewLink,
                ServiceTarget.Bacnet => ServiceNames.BacnetLink,
                _ => ServiceNames.ModbusLink
            };
        }
    }

    internal sealed class CommandLine : HashSet<string>
    {
        /// <summary>
        /// Duplicate flags collapse and their case is ignored.
        /// </summary>
        public CommandLine(IEnumerable<string> args)
            : base(args, StringComparer.OrdinalIgnoreCase)
        {
            Target = GetTarget();
        }

        public ServiceTarget Target { get; }
        public bool IsStart => Contains("-start");

        private ServiceTarget GetTarget()
        {
            // IntelliView is checked first, so it wins when both flags are given; with neither
            // flag, Modbus is the default.
            if(Contains("-intelliviewlink"))
            {
                return ServiceTarget.IntelliView;
            }

            if (Contains("-bacnetlink"))
            {
                return ServiceTarget.Bacnet;
            }

            return ServiceTarget.Modbus;
        }
    }
}
