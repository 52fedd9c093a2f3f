/*
 * Connects the experience pool, import list, export list and import-confirm windows to the server.
 * Each open notification posts a request. Each info echo refreshes the live controller or opens a
 * new window with the data, using the same show-or-update pattern. The confirm flow puts the
 * chosen hero in a static model field before its request, so the data is there when the echo opens
 * the window. Import and export completion echoes only reach controllers that are live.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace Game
{
    class ExperiencePoolNotify
    {
        public ExperiencePoolNotify()
        {
        }
        public static void Init()
        {
            Messenger.AddListener(NotifyTypes.OpenExperiencePoolWindow, (delegate()
            {
                NetWork.Post(Modules.ExperiencePoolInfo, new JArray(), 1.0f, null, false);
            }));
            Messenger.AddListener<HeroModule>(NotifyTypes.OpenExpImpConfirmWindow, (delegate(HeroModule herodata)
            {
                // The hero is stored before posting, because the echo carries only the confirm
                // data and the confirm window reads the hero from ExpImporterConfirmModel.
                ExpImporterConfirmModel.heroData = herodata;
                // JArray(object) makes a one-element body [iId].
                NetWork.Post(Modules.ExpImpConfirmInfo, new JArray(herodata.iId), 1.0f, null, false);
            }));
            Messenger.AddListener(NotifyTypes.OpenImportExpList, (delegate()
            {
                // The import list posts [[2]] and the export list posts [[-1]]. Both echoes then
                // read their list from data[0].
                NetWork.Post(Modules.ImportExpList, new JArray { new JArray(2) }, 1.0f, null, false);
            }));
            Messenger.AddListener(NotifyTypes.OpenExportExpList, (delegate()
            {
                NetWork.Post(Modules.ExportExpList, new JArray { new JArray(-1) }, 1.0f, null, false);
            }));
            Messenger.AddListener<JObject>(NotifyTypes.ImportExpListEcho, (delegate(JObject jn)
            {
                ExpImporterCtrl ctrl = CtrlBase<ExpImporterModel, ExpImporterCtrl>.ctrl;
                if (ctrl != null)
                {
                    ctrl.UpdateData((JArray)jn["data"][0]);
                    ctrl.RefreshView();
                }
                else
                {
                    ExpImporterCtrl.Show((JArray)jn["data"][0]);
                }
            }));
            Messenger.AddListener<JObject>(NotifyTypes.ExportExpListEcho, (delegate(JObject jn)
            {
                ExpExporterCtrl ctrl = CtrlBase<ExpExporterModel, ExpExporterCtrl>.ctrl;
                if (ctrl != null)
                {
                    ctrl.UpdateData((JArray)jn["data"][0]);
                    ctrl.RefreshView();
                }
                else
                {
                    ExpExporterCtrl.Show((JArray)jn["data"][0]);
                }
            }));
            Messenger.AddListener<JObject>(NotifyTypes.ExperiencePoolInfoEcho, (delegate(JObject jn)
            {
                ExperiencePoolCtrl ctrl = CtrlBase<ExperiencePoolModel, ExperiencePoolCtrl>.ctrl;
                if (ctrl != null)
                {
                    // The pool and confirm echoes pass the whole data array, unlike the list
                    // echoes, which take data[0].
                    ctrl.UpdateData((JArray)jn["data"]);
                    ctrl.RefreshView();
                }
                else
                {
                    ExperiencePoolCtrl.Show((JArray)jn["data"]);
                }
            }));
            Messenger.AddListener<JObject>(NotifyTypes.ExpImpConfirmInfoEcho, (delegate(JObject jn)
            {
                ExpImporterConfirmCtrl ctrl = CtrlBase<ExpImporterConfirmModel, ExpImporterConfirmCtrl>.ctrl;
                if (ctrl != null)
                {
                    ctrl.UpdateData((JArray)jn["data"]);
                    ctrl.RefreshView();
                }
                else
                {
                    ExpImporterConfirmCtrl.Show((JArray)jn["data"]);
                }
            }));
            Messenger.AddListener<JObject>(NotifyTypes.ExpImportEcho, (delegate(JObject jn)
            {
                ExpImporterConfirmCtrl ctrl = CtrlBase<ExpImporterConfirmModel, ExpImporterConfirmCtrl>.ctrl;
                if (ctrl != null)
                {
                    // The import echo carries nothing the handler reads; it only tells the confirm
                    // controller that the import finished.
                    ctrl.ExpImportEcho();
                }
            }));
            Messenger.AddListener<JObject>(NotifyTypes.ExpExportEcho, (delegate(JObject jn)
            {
                ExpExporterCtrl ctrl = CtrlBase<ExpExporterModel, ExpExporterCtrl>.ctrl;
                if (ctrl != null)
                {
                    // The export echo gives its data to the exporter's ExpImportEcho and then
                    // closes the export confirm window with PopDown, if one is open.
                    ctrl.ExpImportEcho((JArray)jn["data"]);
                }
                if (CtrlBase<ExpExporterConfirmModel, ExpExporterConfirmCtrl>.ctrl != null)
                {
                    CtrlBase<ExpExporterConfirmModel, ExpExporterConfirmCtrl>.ctrl.PopDown();
                }
            }));
        }
    }
}
