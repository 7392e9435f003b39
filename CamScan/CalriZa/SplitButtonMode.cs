using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace CalriZa
{
	/// <summary>
	/// 自定义下拉菜单枚举
	/// <returns>
	/// Split ：按钮与下拉列表采用分开形式
	/// Dropdown：单一下拉列表
	/// Button ：单一弹出按钮
	/// </returns>
	/// </summary>
	public enum SplitButtonMode
	{
		/// <summary>
		/// Split keeps the button and its drop-down list as separate parts.
		/// </summary>
		Split,
		Dropdown,
		Button
	}


}
