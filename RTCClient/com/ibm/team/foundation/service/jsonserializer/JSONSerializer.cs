/*
 * Builds compact JSON text from objects by walking them into JSONObject and JSONArray trees and
 * rendering the result with ToString(false). Parameter wrappers contribute their public,
 * non-readonly instance fields under the field names. Data-contract types contribute only public
 * fields and properties marked DataMember, under the DataMember name when one is given. Arrays
 * become JSON arrays element by element, null members are left out, and any other value is stored
 * unchanged for JSONObject to render. Below a data contract, JSONifyDC takes over and no longer
 * treats parameter wrappers specially.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;
using System.ServiceModel.Web;
using com.ibm.team.foundation.dtos;
using com.ibm.team.foundation.json;
using FieldInfo = System.Reflection.FieldInfo;

namespace com.ibm.team.foundation.service.jsonserializer
{
    public class JSONSerializer
    {
        public static String ToJSONString(IParameterWrapper obj)
        {
            // The cast relies on JSONify returning a JSONObject, which it does for any non-array
            // IParameterWrapper.
            return ((JSONObject)JSONify(obj)).ToString(false);
        }

        public static String DataContractToJSONString(Object obj)
        {
            // A null argument fails at GetType with a NullReferenceException before this check
            // runs.
            if (IsDataContract(obj.GetType()))
            {
                return ((JSONObject)JSONifyDC(obj)).ToString(false);
            }
            throw new ArgumentException("element must be a DataContract");
        }

        private static Object JSONify(Object obj)
        {
            if (obj == null)
            {
                return null;
            }
            Type cType = obj.GetType();
            if (cType.IsArray)
            {
                Array arrayView = (Array)obj;
                JSONArray array = new JSONArray(arrayView.Length);
                foreach (Object o in arrayView)
                {
                    array.Add(JSONify(o));
                }
                return array;
            }
            else if (typeof(IParameterWrapper).IsAssignableFrom(cType))
            {
                JSONObject jobj = new JSONObject();
                foreach (FieldInfo fieldInfo in cType.GetFields())
                {
                    if (!fieldInfo.IsInitOnly && !fieldInfo.IsStatic)
                    {
                        Object value = fieldInfo.GetValue(obj);
                        if(value != null)
                        {
                            // Nested values go through JSONify again, so wrappers inside wrappers
                            // still become objects.
                            jobj.Put(fieldInfo.Name, JSONify(value));
                        }
                    }
                }
                return jobj;
            }
            else if (IsDataContract(cType))
            {
                JSONObject jobj = new JSONObject();
                MemberInfo[] memberInfos = cType.GetMembers();
                foreach (MemberInfo memberInfo in memberInfos)
                {
                    String name = GetDataMemberName(memberInfo);
                    if (name != null)
                    {
                        Object value = GetValue(memberInfo, obj);
                        if (value != null)
                        {
                            // Values beneath a data contract are handled by JSONifyDC.
                            jobj.Put(name, JSONifyDC(value));
                        }
                    }
                }
                return jobj;
            }
            // Strings, numbers and other leaf values are returned unchanged.
            return obj;
        }

        private static Object JSONifyDC(Object obj)
        {
            if (obj == null)
            {
                return null;
            }
            Type cType = obj.GetType();
            if (cType.IsArray)
            {
                Array arrayView = (Array)obj;
                JSONArray array = new JSONArray(arrayView.Length);
                foreach (Object o in arrayView)
                {
                    array.Add(JSONifyDC(o));
                }
                return array;
            }
            else if (IsDataContract(cType))
            {
                JSONObject jobj = new JSONObject();
                MemberInfo[] memberInfos = cType.GetMembers();
                foreach (MemberInfo memberInfo in memberInfos)
                {
                    String name = GetDataMemberName(memberInfo);
                    if (name != null)
                    {
                        Object value = GetValue(memberInfo, obj);
                        if (value != null)
                        {
                            jobj.Put(name, JSONifyDC(value));
                        }
                    }
                }
                return jobj;
            }
            return obj;
        }

        private static Boolean IsDataContract(Type type)
        {
            // Only an attribute declared on the type itself counts.
            return type.GetCustomAttributes(typeof(DataContractAttribute), false).Length > 0;
        }

        private static Object GetValue(MemberInfo info, Object obj)
        {
            if (info is PropertyInfo)
            {
                return ((PropertyInfo)info).GetValue(obj, null);
            }
            else if (info is FieldInfo)
            {
                return ((FieldInfo)info).GetValue(obj);
            }
            throw new SerializerException("Only fields and properties supported");
        }

        /// <summary>
        /// Returns null for members without DataMember, and callers skip those members. Example:
        /// [DataMember(Name = "id")] on property Id yields 'id', while a bare [DataMember] yields
        /// 'Id'.
        /// </summary>
        private static String GetDataMemberName(MemberInfo info)
        {
            Object[] attributes = info.GetCustomAttributes(typeof(DataMemberAttribute), false);
            if (attributes.Length > 0)
            {
                return ((DataMemberAttribute)attributes[0]).Name ?? info.Name;
            }
            return null;
        }
    }
}
