/*
 * Host callback class: the runtime calls ConfigureServices first, then ConfigureContainer with the
 * Autofac builder, then Configure to build the request pipeline.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using IdentityServer4;
using IdentityServer4.Models;
using IdentityServer4.Services;
using IdentityServer4.Stores;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.AspNetCore.Hosting;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.IdentityModel.Tokens;
using Autofac;
using Microsoft.Extensions.Configuration.UserSecrets;

namespace IdentityServer
{
    public class Startup
    {
        public IConfiguration Configuration { get; }

        public void ConfigureServices(IServiceCollection services)
        {

        }

        /// <summary>
        /// Called because Program installs AutofacServiceProviderFactory; registrations here land
        /// in the same container as ConfigureServices.
        /// </summary>
        public void ConfigureContainer(ContainerBuilder builder)
        {

        }

        public void Configure(IApplicationBuilder app, IWebHostEnvironment env)
        {

        }
    }
}
