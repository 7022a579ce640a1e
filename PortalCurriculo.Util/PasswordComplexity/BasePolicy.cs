/*
 * Holds the metadata shared by policy objects: a name, an identifier and creation time fixed at
 * construction, a description, and active and built-in flags. Only subclasses can create it, and
 * this constructor runs before the subclass constructor body, so each derived instance starts with
 * a fresh Guid and the current local time.
 */
namespace PortalCurriculo.Util.PasswordComplexity
{
    using System;
    using PortalCurriculo.Util.Security;

    public class BasePolicy : IPolicy
    {
        private string name;
        private Guid id;
        private string description;
        private DateTime creation;
        private bool isActive;
        private bool isBuiltInTemplate;

        /// <summary>
        /// Description is not set here and stays null until assigned. Identifier and Creation have
        /// private setters, so once the instance exists their values cannot change.
        /// </summary>
        protected BasePolicy()
        {
            this.Name = "Unnamed";
            this.Identifier = Guid.NewGuid();
            this.IsActive = true;
            this.Creation = DateTime.Now;
            this.IsBuiltInTemplate = false;
        }

        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                this.name = value;
            }
        }

        public Guid Identifier
        {
            get
            {
                return this.id;
            }

            private set
            {
                this.id = value;
            }
        }

        public string Description
        {
            get
            {
                return this.description;
            }

            set
            {
                this.description = value;
            }
        }

        public DateTime Creation
        {
            get
            {
                return this.creation;
            }

            private set
            {
                this.creation = value;
            }
        }

        public bool IsActive
        {
            get
            {
                return this.isActive;
            }

            set
            {
                this.isActive = value;
            }
        }

        /// <summary>
        /// The setter is public here even though IPolicy exposes only a getter, so the flag can be
        /// changed through a BasePolicy reference but not through the interface.
        /// </summary>
        public bool IsBuiltInTemplate
        {
            get
            {
                return this.isBuiltInTemplate;
            }

            set
            {
                this.isBuiltInTemplate = value;
            }
        }
    }
}
