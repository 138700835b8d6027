/*
 * Lets the user pick an AI service and then one of that service's non-drawing models, and keeps
 * the choice as a "service的model" string in CacheValue. The caller should set CacheValue before
 * ServiceModelDictionary, because the dictionary setter looks for the cached service by name and
 * selects it. That selection fills the model list through lvwService_SelectedIndexChanged, which
 * then selects the cached model in turn. SuppressPrompts stays true until Load, so these automatic
 * selections show no warning and do not set DialogResult. After Load, a model click sets
 * DialogResult to OK, which ends a modal ShowDialog.
 */
using BlazorSystem.Shared.Models;

namespace ChatAI_Translater
{
    /// <summary>
    /// 服务与模型选择控件
    /// </summary>
    public partial class ServiceModelSelection : Form
    {

        /// <summary>
        /// AI服务模型字典（服务名称，服务提供的模型字符串）
        /// </summary>
        public Dictionary<string, string> ServiceModelDictionary
        {
            // There is no getter. A null value is ignored, which leaves the current list
            // untouched.
            set
            {
                if (value != null)
                {
                    // 将数据加载到服务列表中
                    lvwService.Items.Clear();
                    ListViewItem? cachedServiceItem = null;
                    foreach (KeyValuePair<string, string> kv in value)
                    {
                        ServiceInfo service = new ServiceInfo(kv.Key); //服务
                        List<ModelInfo> models = ModelInfo.GetModelInfoList(kv.Value); //服务对应的模型
                        // A service is skipped when every one of its models is a painter. An empty
                        // model list also counts as that (0 == 0), so services with no models
                        // never appear.
                        if (models.Where(m => m.IsPainter).Count() != models.Count()) // 服务不是制图专用的
                        {
                            // 向服务列表中添加服务
                            ListViewItem item = new ListViewItem()
                            {
                                Text = service.Name,
                                ToolTipText = service.Description,
                                Tag = new ServiceItemTag()
                                {
                                    Service = service,
                                    ModelString = kv.Value
                                }
                            };
                            // 被项目的政治审查状态
                            item.SubItems.Add(new ListViewItem.ListViewSubItem()
                            {
                                Text = service.IsPoliticalSafe
                            });
                            // Matching is by display name. If two services share that name, the
                            // later one is the one selected.
                            if (item.Text == CacheService)
                            {
                                cachedServiceItem = item;
                            }
                            lvwService.Items.Add(item);
                        }
                    }

                    // 匹配并选中服务
                    if (cachedServiceItem != null)
                    {
                        // Selecting here raises lvwService_SelectedIndexChanged, which fills the
                        // model list. Before Load, SuppressPrompts is still true, so no warning box
                        // appears and the dialog does not close.
                        lvwService.SelectedIndices.Add(lvwService.Items.IndexOf(cachedServiceItem));
                    }
                }
            }
        }


        /// <summary>
        /// 服务与模型项数据
        /// </summary>
        private class ServiceItemTag
        {
            /// <summary>
            /// 服务信息
            /// </summary>
            public ServiceInfo? Service { get; set; }

            /// <summary>
            /// 模型信息字符串
            /// </summary>
            public string ModelString { get; set; } = "";
        }

        /// <summary>
        /// 获取或设置缓存值
        /// </summary>
        public string CacheValue
        {
            // With nothing cached this returns just "的". The setter reads such a value back as two
            // empty names.
            get => CacheService + "的" + CacheModel;
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    CacheService = "";
                    CacheModel = "";
                }
                else
                {
                    // 分割并提取
                    string[] split = value.Split('的');
                    if (split.Length > 0)
                    {
                        CacheService = split[0];
                    }
                    // For "A的B的C" the service becomes A and the model becomes B; anything after
                    // the second '的' is dropped. A value with no '的' sets only the service and
                    // leaves CacheModel as it was.
                    if (split.Length > 1)
                    {
                        CacheModel = split[1];
                    }
                }
            }
        }

        /// <summary>
        /// 缓存服务
        /// </summary>
        private string CacheService = "";
        /// <summary>
        /// 缓存模型
        /// </summary>
        private string CacheModel = "";

        /// <summary>
        /// 抑制第一次自动连接时的风险提示
        /// </summary>
        private bool SuppressPrompts = true;

        /// <summary>
        /// 构造函数
        /// </summary>
        public ServiceModelSelection()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 处理服务选择事件
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">触发信息</param>
        private void lvwService_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lvwService.SelectedItems != null && lvwService.SelectedItems.Count > 0)
            {
                if (lvwService.SelectedItems[0].Tag is ServiceItemTag serviceItemTag)
                {
                    ServiceInfo? service = serviceItemTag.Service;
                    lvwModel.Items.Clear();
                    // The service is cached as soon as it is clicked, before any model is chosen.
                    // CacheModel keeps its old value, so CacheValue can briefly pair the new
                    // service with the previous model.
                    CacheService = service?.Name ?? "";
                    try
                    {
                        // The warning appears only for selections made after Load, never during
                        // the automatic selection done by the dictionary setter.
                        if (service != null && !string.IsNullOrEmpty(service.Warning) && !SuppressPrompts)
                        {
                            _ = MessageBox.Show(service.Warning, "提醒", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure while showing the warning is only logged. The model list is
                        // still rebuilt.
                        LANVONEX.Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                    }
                    string modelString = serviceItemTag.ModelString;
                    if (!string.IsNullOrEmpty(modelString))
                    {
                        ListViewItem? cachedModelItem = null; // 缓存模型
                        List<ModelInfo> models = ModelInfo.GetModelInfoList(modelString);
                        foreach (ModelInfo model in models)
                        {
                            if (!model.IsPainter)
                            {
                                ListViewItem item = new ListViewItem()
                                {
                                    Text = model.Name,
                                    ToolTipText = model.Description,
                                    Tag = model
                                };
                                item.SubItems.Add(new ListViewItem.ListViewSubItem()
                                {
                                    Text = model.ShowPrice
                                });
                                // Because the match is by name, switching to another service
                                // reselects a model with the same name if that service offers one.
                                if (item.Text == CacheModel)
                                {
                                    cachedModelItem = item;
                                }
                                lvwModel.Items.Add(item);
                            }
                        }
                        // 自动匹配
                        bool wasSuppressed = SuppressPrompts;
                        // This is forced on so that selecting the cached model does not make
                        // lvwModel_SelectedIndexChanged close the dialog. The empty catch below
                        // guarantees the previous value is restored.
                        SuppressPrompts = true;
                        try
                        {
                            if (cachedModelItem != null)
                            {
                                lvwModel.SelectedIndices.Add(lvwModel.Items.IndexOf(cachedModelItem));
                                // The focus request runs on a worker thread and is marshalled back
                                // with Invoke. It therefore reaches the UI thread only after this
                                // handler has returned.
                                Task.Run(() =>
                                {
                                    Invoke(new Action(() =>
                                    {
                                        lvwModel.Focus();
                                    }));
                                });

                            }
                        }
                        catch
                        {
                        }
                        SuppressPrompts = wasSuppressed;
                    }
                }
            }
        }

        /// <summary>
        /// 处理模型选择的事件
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">触发信息</param>
        private void lvwModel_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lvwModel.SelectedItems != null && lvwModel.SelectedItems.Count > 0)
            {
                if (lvwModel.SelectedItems[0].Tag is ModelInfo modelInfo)
                {
                    // The model is cached even during a suppressed automatic selection, so
                    // CacheValue stays current.
                    CacheModel = modelInfo.Name;
                    if (!SuppressPrompts)
                    {
                        // For a modal dialog, setting DialogResult closes it. This only happens
                        // for a click made after Load.
                        DialogResult = DialogResult.OK;
                    }
                }
            }
        }

        private void ServiceModelSelection_Load(object sender, EventArgs e)
        {
            // Load marks the end of the automatic selection made by the property setters. From
            // here on, selections show service warnings and a model click closes the dialog.
            SuppressPrompts = false;
        }
    }
}
