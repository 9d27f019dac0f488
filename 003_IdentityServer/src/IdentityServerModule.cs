/*
 * Autofac module whose Load adds no registrations, so registering it leaves the container
 * unchanged.
 */
using Autofac;
using Microsoft.Extensions.Configuration;

using IdentityServer4.EntityFramework.Services;
using IdentityServer4.EntityFramework.Stores;
using IdentityServer4.Services;
using IdentityServer4.Stores;
using Microsoft.EntityFrameworkCore;

namespace IdentityServer
{
    public class IdentityServerModule : Module
    {
        /// <summary>
        /// Autofac calls this once when the module is registered on a ContainerBuilder.
        /// </summary>
        protected override void Load(ContainerBuilder builder)
        {
            
        }
    }
}
