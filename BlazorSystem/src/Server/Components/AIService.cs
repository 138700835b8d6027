/*
 * Turns a service's settings row into an AI supplier, answers model-list and price queries from
 * the supplier's ModelList text, and converts chat settings and request payloads.
 * AIServiceConnectionItem creates a supplier of a given type, gives it the row from
 * AIService.ToDataRow and a manager getter, then forwards Ask, Draw and the model queries to it.
 * The supplier's permission check goes through that getter to a function object's CheckOther;
 * AIFunctions runs that check with the handlers FunctionMgr attached when it was built. ModelList
 * holds comma-separated entries of slash-separated fields, read as name/description/priceRate.
 */
using System.Data;
using BlazorSystem.Shared;
using BlazorSystem.Shared.Communication;
using BlazorSystem.Shared.Data;
using BlazorSystem.Shared.DTO.ChatProcess;
using BlazorSystem.Shared.Service;
using Newtonsoft.Json;
using System.Web;
using LANVONEX;

namespace BlazorSystem.Server.Components
{
    /// <summary>
    /// Parsed settings live in Parameters and the three virtual properties, and are filled only
    /// when SourceRow is set; a second row adds to Parameters rather than replacing it.
    /// </summary>
    public class AIServiceSupplier
    {
        private DataRow sourceRow;
        public string AIServiceName { get; private set; } = "";
        /// <summary>
        /// Keys are lower-cased and values keep their case; a key repeated within one row keeps its
        /// last value.
        /// </summary>
        public Dictionary<string, string> Parameters = new Dictionary<string, string>();
        public AIServiceSupplier()
        {
            ModelList = string.Empty;
            AccessAddress = string.Empty;
        }
        public DataRow SourceRow
        {
            get { return sourceRow; }
            // Setting null stores null and leaves every parsed value as it was.
            set {
                sourceRow = value;
                if (sourceRow != null)
                {
                    // Spaces are removed before splitting, including those inside values, so
                    // "ModelList=a/my model" yields "a/mymodel".
                    string []args = 工.转.ToString(sourceRow["AIString"]).Replace(" ", "").Split(';');
                    // Only AccessAddress is reset; ModelList and Key keep an earlier row's values
                    // if the new row lacks those keys.
                    AccessAddress = "";
                    foreach (string arg in args)
                    {
                        if (!string.IsNullOrEmpty(arg))
                        {
                            // All the text after the first '=' is the value. For example,
                            // "key=ab==" stores "ab==".
                            var nameValue = arg.Trim('\r').Trim('\n').Split(new[] { '=' }, 2);
                            if (nameValue.Length > 1)
                            {
                                Parameters[nameValue[0].ToLower()]=nameValue[1];
                                // Matching is case-insensitive, so "MODELLIST=..." also sets
                                // ModelList.
                                switch (nameValue[0].ToLower())
                                {
                                    case "accessaddress": AccessAddress = nameValue[1]; break;
                                    case "modellist": ModelList = nameValue[1]; break;
                                    case "key": Key = nameValue[1]; break;
                                }
                            }
                        }
                    }
                    AIServiceName=sourceRow["ServiceName"]?.ToString() ?? "";
                }
            }
        }
        public virtual string AIServicesSupplierName => "";
        public virtual string AccessAddress { get; private set; }
        public virtual string ModelList { get; private set; }
        public virtual string Key { get; private set; }

        public string ModelString => ModelList;
        /// <summary>
        /// Set by AIServiceConnectionItem; while it is null, CheckAIFunction returns false.
        /// </summary>
        public Func<AIServiceConnection> GetMgr { get; set; } = null;
        /// <summary>
        /// Looks up this service's function object by AIServiceName and asks its CheckOther;
        /// returns false when there is no getter or the lookup yields null.
        /// </summary>
        protected bool CheckAIFunction(string username,string typeName)
        {
            if (GetMgr != null)
            {
                var mgr=GetMgr();
                var function = mgr.GetAIFunction(this.AIServiceName ?? "");
                if (function != null)
                {
                    return function.CheckOther(username,typeName);
                }

            }
            return false;
        }
        /// <summary>
        /// Without an override, returns an AskResult built from an empty string, false and an empty
        /// dictionary; Draw does the same.
        /// </summary>
        public virtual Task<AskResult> Ask(string UserName, Dictionary<string,string> UserSettings, List<string> data)
        {
            return Task.Factory.StartNew(() => { return new AskResult("", false, new Dictionary<string, string>()); });
        }
        public virtual Task<AskResult> Draw(string UserName, Dictionary<string,string> UserSettings, List<string> data)
        {
            return Task.Factory.StartNew(() => { return new AskResult("", false, new Dictionary<string, string>()); });
        }
        /// <summary>
        /// If the user passes the "Unlimited" check, rebuilds each entry as name/description/0,
        /// dropping later fields; otherwise returns ModelList unchanged. Example: "a/A/0.002,b"
        /// becomes "a/A/0,b//0".
        /// </summary>
        public virtual Task<string> GetModelList(string username)
        {
            var task = new Task<string>(() => {
                if (CheckAIFunction(username,"Unlimited"))
                {
                    string appendstring = "";
                    try
                    {
                        // An empty entry still yields "//0", so the output keeps one item per
                        // comma-separated piece of the input.
                        foreach (var entry in ModelList.Split(','))
                        {
                            string modelName = "";
                            string description = "";
                            decimal price = 0;
                            try
                            {
                                if (!string.IsNullOrEmpty(entry))
                                {
                                    var fields = entry.Split('/');
                                    if (fields.Length > 0) modelName = fields[0].Trim('\r').Trim('\n');
                                    if (fields.Length > 1) description = fields[1].Trim('\r').Trim('\n');
                                }
                            }
                            catch { }
                            var totalvalue = $"{modelName}/{description}/{price}";
                            if (!string.IsNullOrEmpty(appendstring))
                            {
                                if (!string.IsNullOrEmpty(totalvalue))
                                {
                                    appendstring += ",";
                                }
                            }
                            appendstring += totalvalue;
                        }
                    }
                    catch { }
                    return appendstring;
                }
                return ModelList;
            });
            // Started before returning, so callers await a task that is already running.
            task.Start();
            return task;
        }
        /// <summary>
        /// Converts the third field, via 工.转.ToDecimal, of the entry whose name equals modelName
        /// exactly, with case counting; 0 when nothing matches or the match has under three fields.
        /// Example: "a/x/0.002,b/y/0.01" with "b" converts "0.01".
        /// </summary>
        public decimal GetPriceRate(string modelName)
        {
            decimal priceRate = 0;
            try
            {
                // The loop does not stop at a match, so for a repeated name the last repeat that
                // has a price field wins.
                foreach (var entry in ModelList.Split(','))
                {
                    string name = "";
                    try
                    {
                        if (!string.IsNullOrEmpty(entry))
                        {
                            var fields = entry.Split('/');
                            if (fields.Length > 0) name = fields[0].Trim('\r').Trim('\n');
                            if (name != modelName) continue;
                            if (fields.Length > 2) priceRate = 工.转.ToDecimal(fields[2]);
                        }
                    }
                    catch { }
                }
            }
            catch { }
            return priceRate;
        }
        /// <summary>
        /// Returns the first non-empty name field, or "" if none. Example: ",/x,b/y" skips the
        /// empty entry and the nameless "/x" and returns "b".
        /// </summary>
        public string GetFirstModel()
        {
            string retString = "";
            try
            {
                foreach (var entry in ModelList.Split(','))
                {
                    string modelName = "";
                    try
                    {
                        if (!string.IsNullOrEmpty(entry))
                        {
                            var fields = entry.Split('/');
                            if (fields.Length > 0) modelName = fields[0].Trim('\r').Trim('\n');
                            if (string.IsNullOrEmpty(modelName))
                            {
                                continue;
                            }
                            else
                            {
                                retString = modelName;
                                break;
                            }
                        }
                    }
                    catch { }
                }
            }
            catch { }
            return retString;
        }
    }

    /// <summary>
    /// The service record supplies the name and default flag; the supplier handles everything else.
    /// </summary>
    public class AIServiceConnectionItem
    {
        AIService service;
        AIServiceSupplier? supplier;
        /// <summary>
        /// supplierType must derive from AIServiceSupplier and have a parameterless constructor, or this
        /// throws.
        /// </summary>
        public AIServiceConnectionItem(AIService serviceInfo,Func<AIServiceConnection> getMgr, Type supplierType)
        {
            service = serviceInfo;
            if (!工.源头一致吗(supplierType, typeof(AIServiceSupplier)))
            {
                throw new Exception("类型T:" + supplierType.ToString() + "并非派生自AIServiceSupplier");
            }
            // Uses the parameterless constructor. The row is parsed in the SourceRow setter before
            // GetMgr is attached; parsing does not use the manager.
            var instance=Activator.CreateInstance(supplierType);
            if (instance == null)
            {
                throw new Exception("类型T:" + supplierType.ToString() + "无法实例化");
            }
            supplier = (AIServiceSupplier)instance;
            supplier.SourceRow = service.ToDataRow();
            supplier.GetMgr = getMgr;
        }

        public string AIServicesName { get { return service.ServiceName; } }
        public string ModelString { get { return supplier.ModelString; } }
        public Task<BlazorSystem.Shared.Communication.AskResult> Ask(string UserName, Dictionary<string, string> UserSettings, List<string> data)
        {
            return supplier.Ask(UserName, UserSettings, data);
        }
        public Task<BlazorSystem.Shared.Communication.AskResult> Draw(string UserName, Dictionary<string, string> UserSettings, List<string> data)
        {
            return supplier.Draw(UserName, UserSettings, data);
        }
        public Task<string> GetModelList(string username)
        {
            return supplier.GetModelList(username);
        }
        public decimal GetPriceRate(string modelName)
        {
            return supplier.GetPriceRate(modelName);
        }
        public string GetFirstModel()
        {
           return supplier.GetFirstModel();
        }
        public bool IsDefaultAI { get {  return service.DefaultPromptAI; } }
    }


    /// <summary>
    /// With no handler attached, each check returns false; with several, the delegate call returns
    /// the last handler's result.
    /// </summary>
    public class AIFunctions : ManageableFunction
    {
        public AIFunctions(string function)
        {
            FunctionName = function ?? "";
            // Attaches the handlers FunctionMgr holds right now; handlers added to FunctionMgr
            // later do not reach this object, and this call does not add it to FunctionMgr's
            // function list.
            FunctionMgr.Instance.StartFunction(this);
        }
        public string FunctionName { get; private set; }
        public event FunctionCheckEvent? ReadCheck;
        public event FunctionCheckEvent? WriteCheck;
        public event FunctionOtherCheckEvent? OtherCheck;

        public bool CheckRead(string UserName)
        {
            if (ReadCheck != null) return ReadCheck(UserName, FunctionName);
            return false;
        }
        public bool CheckWrite(string UserName)
        {
            if (WriteCheck != null) return WriteCheck(UserName, FunctionName);
            return false;
        }
        public bool CheckOther(string UserName, string TypeName)
        {
            if (OtherCheck != null) return OtherCheck(UserName,FunctionName, TypeName);
            return false;
        }
    }

    public static class AIServiceExtension
    {
        /// <summary>
        /// Starts from Think 50, Limit 2000 and AskForImage false, then overrides each from its
        /// key; keys are case-sensitive and an empty Think or Limit keeps the default. model is set
        /// only when its key exists.
        /// </summary>
        public static ChatInformation ToChatInfo(this Dictionary<string, string> UserSettings)
        {
            var chatInfo = new ChatInformation();
            chatInfo.Think = 50;
            chatInfo.Limit = 2000;
            chatInfo.AskForImage=false;
            if (UserSettings.ContainsKey("model"))
            {
                chatInfo.model = UserSettings["model"];
            }
            if (UserSettings.ContainsKey("Think") && !string.IsNullOrEmpty(UserSettings["Think"]))
            {
                chatInfo.Think = 工.ToInt(UserSettings["Think"]);
            }
            if (UserSettings.ContainsKey("Limit") && !string.IsNullOrEmpty(UserSettings["Limit"]))
            {
                chatInfo.Limit = 工.转.ToInt(UserSettings["Limit"]);
            }
            if (UserSettings.ContainsKey("AskForImage"))
            {
                chatInfo.AskForImage = 工.转.ToBool(UserSettings["AskForImage"]);
            }
            return chatInfo;
        }

        /// <summary>
        /// Writes into the same dictionary and returns it for chaining. A negative Think or Limit
        /// leaves any existing entry untouched; model and AskForImage are written in every case,
        /// the flag as text of 工.ToInt.
        /// </summary>
        public static Dictionary<string,string> FillChatInfo(this Dictionary<string, string> UserSettings, ChatInformation chatInfo)
        {
            UserSettings["model"] = chatInfo.model;
            if (chatInfo.Think >= 0)
            {
                UserSettings["Think"] = chatInfo.Think.ToString();
            }
            if (chatInfo.Limit >= 0)
            {
                UserSettings["Limit"] = chatInfo.Limit.ToString();
            }

            UserSettings["AskForImage"]=工.ToInt(chatInfo.AskForImage).ToString();
            return UserSettings;
        }

        /// <summary>
        /// data must hold at least one item, because data[0] is read first and indexing an empty
        /// list throws.
        /// </summary>
        public static List<AskPrompt> FetchChatMessage(this List<string> data,bool AskForImage=false)
        {
            var result = new List<AskPrompt>();
            var payload = data[0];
            if (!AskForImage)
            {
                // A fixed marker in data[0] means data[1] holds a JSON array of AskPrompt; a
                // missing data[1] or JSON null gives an empty list.
                if (payload == "<Type240306/>")
                {
                    if (data.Count > 1)
                    {
                        payload = data[1];
                        result = JsonConvert.DeserializeObject<List<AskPrompt>>(payload) ?? new List<AskPrompt>();
                    }
                }
                else
                {
                    // Otherwise the payload is URL-decoded, split by 工.WebConvert.JsonToList, and
                    // each item URL-decoded again before 工.WebConvert.JsonToDictionary reads it.
                    payload = HttpUtility.UrlDecode(payload);
                    var encodedItems = 工.WebConvert.JsonToList(payload);
                    List<Dictionary<string, string>> items = new List<Dictionary<string, string>>();
                    foreach (var json in encodedItems)
                    {
                        var src = HttpUtility.UrlDecode(json);
                        items.Add(工.WebConvert.JsonToDictionary(src));
                    }
                    for (int i = 0; i < items.Count; i++)
                    {
                        var item = items[i];
                        // Each item needs "role" and "prompt" keys; the dictionary indexer throws
                        // KeyNotFoundException if either is missing.
                        string role = 工.转.ToString(item["role"]);
                        string prompt = 工.转.ToString(item["prompt"]);
                        result.Add(new AskPrompt() { Role = role, Prompt = prompt });
                    }
                }
            }
            else
            {
                // In image mode data[0] is not looked at, marker or not, and data[1] is read as
                // JSON.
                if (data.Count > 1)
                {
                    payload = data[1];
                    result = JsonConvert.DeserializeObject<List<AskPrompt>>(payload) ?? new List<AskPrompt>();
                }
            }
            return result;
        }
    }

}
