using Microsoft.Extensions.DependencyInjection;

namespace VELTEVIK.Infrastructure.Accessibility
{
    /// <summary>
    /// Registers the accessibility helper.
    /// </summary>
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// Registers <see cref="IAccessibilityHelper"/>. Its logger comes from AddLogging.
        /// </summary>
        /// <param name="services">The services</param>
        /// <returns>The same services</returns>
        public static IServiceCollection AddAccessibilityHelper(this IServiceCollection services)
        {
            return services.AddSingleton<IAccessibilityHelper, AccessibilityHelper>();
        }
    }
}
