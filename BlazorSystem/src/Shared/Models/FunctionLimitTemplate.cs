/*
 * Base for function limits: derived types override the virtual members, while this class gives
 * no-op or default behaviour and records when the limit was last switched off.
 */
using BlazorSystem.Shared.Communication;
using BlazorSystem.Shared.Service;
using System;
using System.Diagnostics.CodeAnalysis;

namespace BlazorSystem.Shared.Models
{
    /// <summary>
    /// 功能限制模板
    /// </summary>
    public class FunctionLimitTemplate : IFunctionLimit
    {
        public string ClassName { get; set; } = string.Empty;
        public virtual string ExecutionString {get;} = string.Empty;
        bool baseIsEnable = false;
        /// <summary>
        /// The do/while(false) block exists only to allow break. LastDisableTime changes only on an
        /// enabled-to-disabled switch; setting false again, or any true, leaves it alone.
        /// </summary>
        public virtual bool IsEnable
        {
            get { return baseIsEnable; }
            set
            {
                do
                {
                    if (value)
                    {
                        if (baseIsEnable) break;
                    }
                    else
                    {
                        if (baseIsEnable)
                        {
                            LastDisableTime = DateTime.Now;
                        }
                        break;
                    }
                } while (false);
                baseIsEnable = value;
            }
        }
        public virtual DateTime LastDisableTime { get; set; }

        /// <summary>
        /// False unless overridden.
        /// </summary>
        public virtual bool Expired { get; }

        /// <summary>
        /// Returns null when this object is not a T.
        /// </summary>
        public T? To<T>()where T:class
        {
            return this as T;
        }

        /// <summary>
        /// 收费项目
        /// </summary>
        /// <param name="value"></param>
        public virtual void Consumpt(AskResult value)
        {
            return;
        }

        /// <param name="SingleExecutionString">
        /// 解析计数型收费项目
        /// </param>
        public virtual bool Parse(string SingleExecutionString)
        {
            // Returns false unless overridden.
            return false;
        }

        public virtual void Merge(FunctionLimitTemplate t)
        {
            return;
        }

    }
}
