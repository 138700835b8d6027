/*
 * Data shapes for account classes and their function permissions. ClassInfo holds functions keyed
 * by name, AccountClass copies them into a list, and AccountInfo merges the allowed functions of
 * all its classes into one set. The remaining types carry logged-device values and registration
 * form input.
 */
using BlazorSystem.Shared.Models;
using BlazorSystem.Shared.Service;
using System;
using System.Collections.Generic;
using System.Linq;
using LANVONEX;

namespace BlazorSystem.Shared.Models
{
    public class ClassInfo
    {
        public ClassInfo()
        {
            ClassName = string.Empty;
            ClassDescription = string.Empty;
            Functions = new Dictionary<string, FunctionInfo>();
        }
        public string ClassName { get; set; }
        public string ClassDescription { get; set; }
        public bool PayPlan { get; set; } = false;
        public Dictionary<string, FunctionInfo> Functions { get; set; }
        public bool DefPlan {  get; set; }
    }

    public class FunctionInfo
    {
        public FunctionInfo()
        {
            FunctionName = string.Empty;
        }

        public FunctionInfo(FunctionInfo from)
        {
            FunctionName = from.FunctionName;
            Allow = from.Allow;
        }

        public string FunctionName { get; set; }
        public bool Allow { get; set; }

        public string sFunctionState
        {
            get { if (Allow == false) return "不可用"; return "可用"; }
        }

        public string sAllowUse
        {
            get { if (Allow == false) return "无"; return "有"; }
        }
    }

    public class AccountInfo
    {
        public AccountInfo()
        {
            AccountName = string.Empty;
            NickName = string.Empty;
            Email = string.Empty;
            Phone = string.Empty;
            PaidAmount = 0;
            // Local time as text, in the current culture's format.
            CreateDate = DateTime.Now.ToString();
            AccountClasses = new List<AccountClass>();
            // Same Think and Limit defaults that ToChatInfo uses for chat settings.
            Think = 50;
            Limit = 2000;
        }
        public string AccountName { get; set; }
        public string NickName { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string CreateDate { get; set; }
        public decimal PaidAmount {  get; set; }
        public int Think { get; set; }
        public int Limit { get; set; }

        public List<AccountClass> AccountClasses { get; set; }

        /// <summary>
        /// Rebuilt on each read: functions with Allow false are skipped, and for a name allowed in
        /// several classes the first class's entry is copied. Example: a name denied in class A but
        /// allowed in class B still appears.
        /// </summary>
        public IEnumerable<FunctionInfo> AccountFunctions
        {
            get
            {
                Dictionary<string, FunctionInfo> functions = new Dictionary<string, FunctionInfo>();
                foreach (var accountClass in AccountClasses)
                {
                    foreach (var fun in accountClass.ClassFunctions)
                    {
                        if (fun.Allow && !functions.ContainsKey(fun.FunctionName))
                        {
                            // Copies, so editing the result does not change the classes.
                            functions.Add(fun.FunctionName, new FunctionInfo(fun));
                        }
                    }
                }
                return functions.Values.AsEnumerable();
            }
        }
    }

    public class AccountClass
    {

        public AccountClass()
        {

            ClassFunctions = new List<FunctionInfo>();
            ClassName =string.Empty;
            Description=string.Empty;
        }

        public AccountClass(string name, string description)
        {
            ClassFunctions = new List<FunctionInfo>();
            ClassName = name;
            Description = description;
        }

        /// <summary>
        /// Copies each value of Functions; the dictionary keys are not kept, only each
        /// FunctionInfo's own FunctionName.
        /// </summary>
        public AccountClass(ClassInfo classInfo)
        {
            ClassName = classInfo.ClassName;
            Description = classInfo.ClassDescription;
            ClassFunctions = new List<FunctionInfo>();
            foreach (var function in classInfo.Functions)
            {
                ClassFunctions.Add(new FunctionInfo(function.Value));
            }
        }

        public string ClassName { get; set; }
        public string Description { get; set; }


        public string shortDescription
        {
            get
            {
                // Description must not be null. Example: a 20-character text becomes its first 15
                // characters plus "...", 18 in all.
                if (Description.Length > 15) return Description.Substring(0, 15) + "...";
                return Description;
            }
        }
        public List<FunctionInfo> ClassFunctions;
    }

    public class LoggedDevices
    {

        public LoggedDevices()
        {
            Station = string.Empty;
            ExpireTime = string.Empty;
            AuthCode = string.Empty;
        }

        public string Station { get; set; }
        public string ExpireTime { get; set; }
        public string AuthCode { get; set; }
    }

    /// <summary>
    /// Registration form input held in public fields, with the password entered twice.
    /// </summary>
    public class NewAccountInfo
    {
        public string newUserName = string.Empty;
        public string newNickName = string.Empty;
        public string newEmail = string.Empty;
        public string newPhone = string.Empty;
        public string newPasswordValue1 = string.Empty;
        public string newPasswordValue2 = string.Empty;
        public string RegisterKey = string.Empty;
        public bool AcceptConcept =false;
        public string UserConcept = string.Empty;
    }
}
