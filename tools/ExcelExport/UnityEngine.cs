// ExcelData.cs imports UnityEngine and uses nothing from it.
namespace UnityEngine
{
}
