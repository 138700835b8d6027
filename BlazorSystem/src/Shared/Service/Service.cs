/*
 * Keeps process-wide registries of manageable functions and services, each a lazily created
 * singleton. FunctionMgr stores check handlers and copies them onto a function's events when
 * StartFunction is called, which AIFunctions does in its constructor; ServiceMgr creates one
 * instance per registered type and hands it out by type lookup. Duplicates are ignored: a second
 * function of the same name, service of the same type, or equal handler is not added.
 */
using BlazorSystem.Server.Components;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BlazorSystem.Shared.Service
{
    /// <summary>
    /// Marks a server service: the interfaces that a data store implements for one service.
    /// </summary>
    public interface Service
    {
    }

    public class FunctionMgr
    {
        private static FunctionMgr _instance;
        public static FunctionMgr Instance
        {
            get
            {
                if (_instance == null) _instance = new FunctionMgr();
                return _instance;
            }
        }

        /// <summary>
        /// T is created through its parameterless constructor; it is added only if the 源头接口一致吗
        /// check passes and its name is new. Registering does not call StartFunction.
        /// </summary>
        public void RegisterFunction<T>() where T : class
        {
            if (LANVONEX.工.源头接口一致吗(typeof(T), typeof(ManageableFunction)))
            {
                var function = Activator.CreateInstance<T>() as ManageableFunction;
                if(function != null&&!functions.ContainsKey(function.FunctionName))
                {
                    functions.Add(function.FunctionName,function);
                }
            }
        }


        public void RegisterFunction(ManageableFunction function)
        {
            if (function != null && !functions.ContainsKey(function.FunctionName))
            {
                functions.Add(function.FunctionName, function);
            }
        }


        public void StartFunction(ManageableFunction function)
        {
            // Removing before adding keeps a handler from being attached twice if StartFunction
            // runs again on the same object. Handlers later removed from the manager stay attached
            // to functions already started.
            foreach(var key in readChecks.Keys)
            {
                function.ReadCheck -= key;
                function.ReadCheck += key;
            }
            foreach (var key in writeChecks.Keys)
            {
                function.WriteCheck -= key;
                function.WriteCheck += key;
            }
            foreach (var key in otherChecks.Keys)
            {
                function.OtherCheck -= key;
                function.OtherCheck += key;
            }
        }

        public List<string> GetFunctionList()
        {
            List<string> retList = new List<string>();
            try
            {
                retList = functions.Values.Select(l => l.FunctionName).ToList();

            }
            catch { }
            return retList;
        }

        /// <summary>
        /// Keyed by FunctionName; the first registration of a name wins.
        /// </summary>
        private Dictionary<string, ManageableFunction> functions = new Dictionary<string, ManageableFunction>();

        /// <summary>
        /// Handlers are kept as dictionary keys, so adding an equal delegate twice stores it once
        /// and removing an absent one does nothing.
        /// </summary>
        public event FunctionCheckEvent ReadCheck
        {
            add
            {
                if (!readChecks.ContainsKey(value)) readChecks.Add(value, true);
            }
            remove
            {
                if (readChecks.ContainsKey(value)) readChecks.Remove(value);
            }
        }

        public event FunctionCheckEvent WriteCheck
        {
            add
            {
                if (!writeChecks.ContainsKey(value)) writeChecks.Add(value, true);
            }
            remove
            {
                if (writeChecks.ContainsKey(value)) writeChecks.Remove(value);
            }
        }


        public event FunctionOtherCheckEvent OtherCheck
        {
            add
            {
                if (!otherChecks.ContainsKey(value)) otherChecks.Add(value, true);
            }
            remove
            {
                if (otherChecks.ContainsKey(value)) otherChecks.Remove(value);
            }
        }
        private Dictionary<FunctionCheckEvent, bool> readChecks = new Dictionary<FunctionCheckEvent, bool>();
        private Dictionary<FunctionCheckEvent, bool> writeChecks = new Dictionary<FunctionCheckEvent, bool>();
        private Dictionary<FunctionOtherCheckEvent, bool> otherChecks = new Dictionary<FunctionOtherCheckEvent, bool>();
    }

    public class ServiceMgr
    {
        private static ServiceMgr _instance;
        public static ServiceMgr Instance
        {
            get
            {
                if (_instance == null) _instance = new ServiceMgr();
                return _instance;
            }
        }

        /// <summary>
        /// One instance per type, created at first registration; later registrations of that type
        /// are ignored.
        /// </summary>
        public void RegisterService<T>() where T : class
        {
            if (LANVONEX.工.源头接口一致吗(typeof(T), typeof(Service)))
            {
                var service = Activator.CreateInstance<T>() as Service;
                if (service != null && !servicesList.ContainsKey(typeof(T)))
                {
                    servicesList.Add(typeof(T), service);
                }
            }
        }

        public T? GetService<T>() where T : class
        {
            // Returns the first registered entry whose key type the 源头接口一致吗 check accepts against
            // T, cast with as, or null when none does.
            var matches = servicesList.Where(t => LANVONEX.工.源头接口一致吗(t.Key ,typeof(T)));
            if (matches.Any())return matches.First().Value as T;
            else return null;
        }



        private Dictionary<Type, Service> servicesList = new Dictionary<Type, Service>();
    }

}
