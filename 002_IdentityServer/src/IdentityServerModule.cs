using Autofac;
using WelreTix.VelvotoExchange;
using IdentityServer.Velvoto;
using IdentityServer4.Stores;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

namespace IdentityServer;

/// <summary>
/// Autofac registrations that Startup loads through ConfigureContainer.
/// </summary>
public class IdentityServerModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        builder.RegisterType<PersistedGrantStore>()
            .As<IPersistedGrantStore>()
            .InstancePerLifetimeScope();

        builder.RegisterType<ClientStore>()
            .As<IClientStore>()
            .InstancePerLifetimeScope();

        // VelvotoUserStore is registered twice, so each interface resolves its own instance within
        // a scope, not a shared one.
        builder.RegisterType<VelvotoUserStore>()
            .As<IUserStore<User>>()
            .InstancePerLifetimeScope();

        builder.RegisterType<VelvotoUserStore>()
            .As<IUserPasswordStore<User>>()
            .InstancePerLifetimeScope();

        // Any class asking for the plain ILogger gets a logger with the VelvotoUserStore category.
        builder.Register<ILogger>(context => context.Resolve<ILoggerFactory>().CreateLogger<VelvotoUserStore>())
            .InstancePerLifetimeScope();

        builder.RegisterType<VelvotoWrapper>().AsSelf().InstancePerLifetimeScope();
        builder.RegisterType<AtlantoApiWrapper>().AsSelf().InstancePerLifetimeScope();
        // One EventSink for the whole application; it holds no state of its own.
        builder.RegisterType<EventSink>().AsSelf().SingleInstance();
    }
}
