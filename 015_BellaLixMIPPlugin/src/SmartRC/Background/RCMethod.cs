/*
 * Keeps one command entry: its type, an executable flag, a name, a description and the command
 * text. The constructor sets all five, and afterwards each can be replaced through a setter that
 * stores the value unchecked.
 */
namespace BellaLix.MIPPlugin.SmartRC.Background
{
    /// <summary>
    /// Declared without an access modifier, so it is internal and only code in the same assembly
    /// can create or read it.
    /// </summary>
    class RCMethod
    {
        bool isExecutable;
        string name;
        string description;
        string cmd;
        string cmdType;

        /// <summary>
        /// The parameter order differs from the field order. Type comes first and descr fills
        /// Description, so positional callers must pass type, flag, name, description, then
        /// command.
        /// </summary>
        public RCMethod(string type, bool isExecutable, string name, string descr, string cmd)
        {
            this.cmdType = type;
            this.isExecutable = isExecutable;
            this.name = name;
            this.description = descr;
            this.cmd = cmd;
        }

        public string CmdType
        {
            get
            {
                return cmdType;
            }

            set
            {
                cmdType = value;
            }
        }

        public bool IsExecutable
        {
            get
            {
                return isExecutable;
            }

            set
            {
                isExecutable = value;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
            }
        }

        public string Cmd
        {
            get
            {
                return cmd;
            }

            set
            {
                cmd = value;
            }
        }

        public string Description
        {
            get
            {
                return description;
            }

            set
            {
                description = value;
            }
        }

    }
}
