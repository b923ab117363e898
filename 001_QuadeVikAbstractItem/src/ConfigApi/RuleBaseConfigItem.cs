using System;
using System.Linq;

namespace QuadeVik.AbstractItem.ConfigApi
{
    /// <summary>
    /// Wraps one rule. It is built either from an ID, with the configuration item loaded from the
    /// server on first use of Name, or from a loaded item, with the ID read from its "Id" property.
    /// </summary>
    public class RuleBaseConfigItem
    {
        Guid _RuleId = Guid.Empty;

        private VideoOS.ConfigurationAPI.ConfigurationItem _RuleConfigurationitem = null;

        public RuleBaseConfigItem(Guid ruleId)
        {
            _RuleId = ruleId;
        }

        public RuleBaseConfigItem(VideoOS.ConfigurationAPI.ConfigurationItem item)
        {
            _RuleConfigurationitem = item;
            _RuleId = Guid.Parse(item.Properties.Where(property => property.Key == "Id").First().Value);
        }

        public Guid RuleId
        {
            get { return _RuleId; }
        }

        public string Name
        {
            get
            {
                if (_RuleConfigurationitem == null)
                {
                    try
                    {
                        _RuleConfigurationitem = ConfigurationApiClient_Safe.Instance.getRuleItem(_RuleId);
                    }
                    catch (Exception)
                    {
                        return "Restricted or deleted Rule [" + _RuleId.ToString() + "]";
                    }
                }
                try
                {
                    return _RuleConfigurationitem.DisplayName;
                }
                catch (Exception)
                {
                    return "Restricted or deleted Rule [" + _RuleId.ToString() + "]";
                }
            }
        }

        public VideoOS.ConfigurationAPI.ConfigurationItem RuleConfigurationitem { get => _RuleConfigurationitem; set => _RuleConfigurationitem = value; }

        public override string ToString()
        {
            return Name;
        }
    }
}
