using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace com.ibm.team.repository.dtos
{
    /// <summary>
    /// Base class of every DTO that a modelled REST method returns. The serializer learns the
    /// concrete DTO classes from the loaded assemblies.
    /// </summary>
    [DataContract(Name = "Value", Namespace = DtoNamespace.Name)]
    [KnownType("GetKnownTypes")]
    public abstract class Value
    {
        private static Type[] knownTypes;
        private static int assemblyCount;

        private static IEnumerable<Type> GetKnownTypes()
        {
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            if (knownTypes == null || assemblies.Length != assemblyCount)
            {
                List<Type> types = new List<Type>();
                foreach (Assembly assembly in assemblies)
                {
                    Type[] assemblyTypes;
                    try
                    {
                        assemblyTypes = assembly.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        assemblyTypes = e.Types;
                    }
                    foreach (Type type in assemblyTypes)
                    {
                        try
                        {
                            if (type != null && !type.IsAbstract && typeof(Value).IsAssignableFrom(type))
                            {
                                types.Add(type);
                            }
                        }
                        catch (TypeLoadException)
                        {
                            // a type standing on an assembly this runtime lacks (WPF under Mono) is no DTO
                        }
                    }
                }
                knownTypes = types.ToArray();
                assemblyCount = assemblies.Length;
            }
            return knownTypes;
        }
    }
}
