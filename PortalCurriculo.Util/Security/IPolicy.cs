/*
 * Describes the common metadata of a policy; Identifier, Creation and IsBuiltInTemplate are
 * read-only through this interface.
 */
namespace PortalCurriculo.Util.Security
{
    using System;

    public interface IPolicy
    {
        string Name { get; set; }

        Guid Identifier { get; }

        string Description { get; set; }

        DateTime Creation { get; }

        bool IsActive { get; set; }

        bool IsBuiltInTemplate { get; }
    }
}
