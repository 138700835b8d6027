using System;
using System.Security.Cryptography;

namespace BlazorSystem.Shared.Models
{
    /// <summary>
    /// Usage limit on one function, described by an execution string.
    /// </summary>
    public interface IFunctionLimit
    {
        bool IsEnable { get; set; }
        DateTime LastDisableTime { get; set; }
        bool Expired { get; }
        string ExecutionString { get;}
        /// <summary>
        /// Charges the usage in an AI result against this limit.
        /// </summary>
        void Consumpt(BlazorSystem.Shared.Communication.AskResult value);
        bool Parse(string SingleExecutionString);
    }
}
