using System;
using System.Text;
using System.IO;
using System.Xml.Serialization;

namespace BellaLix.MIPPlugin.SmartRC.Background
{
    public class UserAccount
    {

        private string _Username;
        private string _Password;



        public UserAccount(string user, string pass)
        {
            _Username = user;
            _Password = pass;
        }

        public string Base64String
        {
            get
            {
                byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(_Username.Trim() + ":" + _Password.Trim());

                return Convert.ToBase64String(byteArray);
            }
        }

        public string Username
        {
            get { return _Username; }
        }


    }

    public class XmlSerializationTask<T> where T: class, new()
    {   
        public Type[] ExtraTypes
        {
            get; set;
        }

        public string SerializeObjectToString(T source)
        {
            StringBuilder sb = new StringBuilder(string.Empty);
            using (StringWriter writer = new StringWriter(sb))
            {
                var serializer = new XmlSerializer(typeof(T), ExtraTypes);
                serializer.Serialize(writer, source);
            }
            return sb.ToString();
        }

        public T DeserializeFromString(string source)
        {
            T result;
            using (StringReader reader = new StringReader(source))
            {
                var serializer = new XmlSerializer(typeof(T), ExtraTypes);
                result = (serializer.Deserialize(reader) as T);
            }
            return result;
        }
    }
}
