using BlazorSystem.Shared.Communication;
using BlazorSystem.Shared.Models;
using BlazorSystem.Shared.Service;
using System.Collections.Generic;
using LANVONEX;
using static LANVONEX.工;

namespace BlazorSystem.Shared.Data
{
    /// <summary>
    /// Contract for articles and their replies.
    /// </summary>
    public interface IPostBookData
    {
        /// <summary>
        /// 增加或修改一篇文章
        /// </summary>
        /// <param name="ID">若给定则为修改，否则为增加</param>
        bool Post(string ID, string PosterEmail, string Title, string Content);
        /// <summary>
        /// 删除一篇文章
        /// </summary>
        bool Delete(string ID);
        /// <summary>
        /// 获取文章
        /// </summary>
        /// <param name="ID">未给定则为顶层全部节点、否则返回子节点</param>
        /// <param name="PosterEmail">未给定ID时返回该发布人的全部顶层节点，否则返回PosterEmail的全部文章</param>
        HashSet<BlazorSystem.Shared.Models.PostBook> Get(string ID, string PosterEmail);
    }
}
