using RalvaTix.Abstract;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Monitoring;
using RalvaTix.Model.Setting;
using RalvaTix.ViewModel;

namespace RalvaTix.Protocals
{
}
