/*
 * Abstract base for table rows; each row carries an integer ID, which ToString prints.
 */
using UnityEngine;

/// <summary>
/// 表数据文件的基类，所有逻辑表继承它的子类，用泛型类封装数据
/// </summary>
public abstract class ExcelData
{
    public int ID;

    public override string ToString()
    {
        return string.Format("{0}", ID);
    }
}
