using System.ServiceProcess;
using Fenrevel.RennoVex.Core;
using Xunit;

namespace Fenrevel.Tests;

public class ServiceManagerTests
{
    private static int Run(params string[] args)
        => (int)System.Reflection.Assembly.Load("ServiceManager").EntryPoint!.Invoke(null, new object[] { args })!;

    private static ServiceControllerStatus StatusOf(string name)
    {
        using var controller = new ServiceController(name);
        return controller.Status;
    }

    [Fact]
    public void Start_then_stop_the_chosen_service()
    {
        Assert.Equal(0, Run("-intelliviewlink", "-start"));
        Assert.Equal(ServiceControllerStatus.Running, StatusOf(ServiceNames.IntelliViewLink));

        Assert.Equal(0, Run("-INTELLIVIEWLINK"));
        Assert.Equal(ServiceControllerStatus.Stopped, StatusOf(ServiceNames.IntelliViewLink));
    }

    [Fact]
    public void No_arguments_exits_minus_one()
    {
        Assert.Equal(-1, Run());
    }
}
