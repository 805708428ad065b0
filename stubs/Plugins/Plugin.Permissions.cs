// Stand-in for Plugin.Permissions (the phone's permission prompts), which NuGet does not serve:
// storage is granted on this machine.
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission { Unknown, Storage }

    public enum PermissionStatus { Unknown, Denied, Granted }
}

namespace Plugin.Permissions
{
    public class Permissions
    {
        /// <summary>
        /// Nothing is asked of the user: Storage is always granted and every other permission
        /// denied, where the real plugin asks the phone.
        /// </summary>
        static PermissionStatus StatusOf(Permission permission) =>
            permission == Permission.Storage ? PermissionStatus.Granted : PermissionStatus.Denied;

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission) => Task.FromResult(StatusOf(permission));

        public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission) => Task.FromResult(false);

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            var results = new Dictionary<Permission, PermissionStatus>();
            foreach (var permission in permissions)
                results[permission] = StatusOf(permission);
            return Task.FromResult(results);
        }
    }

    public static class CrossPermissions
    {
        public static Permissions Current { get; } = new Permissions();
    }
}
