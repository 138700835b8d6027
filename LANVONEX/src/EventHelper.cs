namespace LANVONEX
{
    #region 通用类委托
    /// <summary>
    /// 通用的单变量传递类委托，使用一个变量作为传备份
    /// </summary>
    /// <typeparam name="T">需要传递的变量类型</typeparam>
    /// <param name="Parameter">需要传递的变量，注意不同委托的参数名称规定与类型源头一致性规范，源头一致指的是同一套功能下参数类型要一致，实例名尽量一致</param>
    public delegate void NormalEvent<T>(T Parameter);


    /// <summary>
    /// 通用的单变量传递类委托，使用一个变量作为传备份
    /// 属于需要复制对象的场合
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="Parameter"></param>
    public delegate void NormalRefEvent<T>(ref T Parameter);

    /// <summary>
    /// 通用的单变量传递带有返回类型的类委托，使用一个变量作为传备份
    /// </summary>
    /// <typeparam name="S">返回变量类型</typeparam>
    /// <typeparam name="T">需要传递的变量类型</typeparam>
    /// <param name="Parameter">需要传递的变量，注意不同委托的参数名称规定与类型源头一致性规范，源头一致指的是同一套功能下参数类型要一致，实例名尽量一致</param>
    /// <returns></returns>
    public delegate S NormalRetRefEvent<S, T>(ref T Parameter);


    /// <summary>
    /// 通用双变量传递类委托，使用两个变量作为传备份
    /// </summary>
    /// <typeparam name="S">返回变量类型</typeparam>
    /// <typeparam name="T">需要传递的变量类型1</typeparam>
    /// <typeparam name="R">需要传递的变量类型2</typeparam>
    /// <param name="Parameter">需要传递的变量1，注意不同委托的参数名称规定与类型源头一致性规范，源头一致指的是同一套功能下参数类型要一致，实例名尽量一致</param>
    /// <param name="Parameter2">需要传递的变量2，注意不同委托的参数名称规定与类型源头一致性规范，源头一致指的是同一套功能下参数类型要一致，实例名尽量一致</param>
    /// <returns></returns>
    public delegate S NormalRetRefEvent<S, T, R>(ref T Parameter, R Parameter2);

    /// <summary>
    /// 异步请求
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="Result"></param>
    public delegate void AfterRequest<T>(T Result);

    /// <summary>
    /// 三变量
    /// </summary>
    /// <typeparam name="S">返回参数</typeparam>
    /// <typeparam name="T">输入参数1</typeparam>
    /// <typeparam name="T2">输入参数2</typeparam>
    /// <typeparam name="R">输入参数3</typeparam>
    /// <param name="Parameter">输入参数1</param>
    /// <param name="Parameter2">输入参数2</param>
    /// <param name="Parameter3">输入参数3</param>
    /// <returns></returns>
    public delegate S NormalRetRefEvent<S, T,T2, R>(ref T Parameter, T2 Parameter2, R Parameter3);
    #endregion

    #region 对话框选项枚举
    /// <summary>
    /// 对话框参数
    /// </summary>
    public enum MessageBoxParameter
    {
        Message,
        Title
    }


    #endregion
}
