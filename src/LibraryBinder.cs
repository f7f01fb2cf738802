using NezBomber.Library;
using System;
using System.Runtime.Serialization;

namespace NezBomber.Server
{
    //Lets the players send only the NezBomber.Library messages
    class LibraryBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            return typeof(Bomb).Assembly.GetType(typeName, true);
        }
    }
}
