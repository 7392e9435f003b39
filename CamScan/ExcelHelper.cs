/*
 * Writes one person's ID-card fields into a new Excel workbook through COM interop, as a header
 * row and a value row, and saves it at path. WriteIDInfo starts the Excel application itself and
 * hands it to KillExcel in a finally block once the save has been tried, so the EXCEL process is
 * ended whether or not the save worked. Any exception on the way, including too few fields in
 * info, lands in the outer catch, which appends the raw info line to the same path as text
 * instead.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Excel = Microsoft.Office.Interop.Excel;
namespace VelraDex
{
    /// <summary>
    /// 写入身份证信息到Excel表格中
    /// </summary>
    public class ExcelHelper
    {
        [DllImport("user32.dll")]
        private static extern int GetWindowThreadProcessId(IntPtr hWnd, out int lpdwProcessId);

        /// <summary>
        /// info must hold at least six '|'-separated fields in this order: name, gender, ethnic
        /// group, birthday, address, ID number. Returns false only when neither the sheet nor the
        /// text line could be written.
        /// </summary>
        public static bool WriteIDInfo(string info, string path)
        {
            try
            {
                //解析info
                string[] infoArray = info.Split('|');
                // With fewer than six fields this indexing throws, which skips Excel entirely and
                // goes straight to the text fallback; any extra fields are ignored.
                string Name = infoArray[0];
                string Gender = infoArray[1];
                string Ethnic = infoArray[2];
                string Birthday = infoArray[3];
                string Address = infoArray[4];
                string ID = infoArray[5];
                Excel.Application excel = new Excel.Application();

                Excel.Workbook xBook = excel.Workbooks.Add(Type.Missing);
                Excel.Worksheet xSheet = (Excel.Worksheet)xBook.Worksheets[1];
                // Every cell gets text format before anything is written, so the ID number stays a
                // digit string and is not turned into a number that Excel would cut to 15
                // significant digits.
                xSheet.Cells.NumberFormat = "@";

                xSheet.Cells[1, 1] = "姓名";
                xSheet.Cells[1, 2] = "性别";
                xSheet.Cells[1, 3] = "民族";
                xSheet.Cells[1, 4] = "生日";
                xSheet.Cells[1, 5] = "地址";
                xSheet.Cells[1, 6] = "身份证号";

                xSheet.Cells[2, 1] = Name;
                xSheet.Cells[2, 2] = Gender;
                xSheet.Cells[2, 3] = Ethnic;
                xSheet.Cells[2, 4] = Birthday;
                xSheet.Cells[2, 5] = Address;
                xSheet.Cells[2, 6] = ID;

                // Widens columns B through H; column A keeps Excel's default width.
                Microsoft.Office.Interop.Excel.Range rng = xSheet.get_Range("B1", "H1");
                rng.ColumnWidth = 10;

                try
                {
                    // If the save fails, the outer catch writes the text fallback.
                    xBook.SaveAs(path, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Excel.XlSaveAsAccessMode.xlNoChange, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value);
                    xBook.Close();
                }
                catch
                {
                    // Rethrowing lets the finally block close Excel first, and then the outer
                    // catch takes over.
                    throw;
                }
                finally
                {
                    ExcelHelper.KillExcel(excel);
                }
            }
            catch (Exception)
            {
                //如果excel保存失败 则保存txt文档了
                try
                {
                    // Append creates the file when it does not exist, so each repeated failure
                    // adds one more line to the same file. Disposing the writer also closes this
                    // stream.
                    FileStream fs = new FileStream(path, FileMode.Append);
                    using (StreamWriter wr = new StreamWriter(fs, Encoding.Default))
                    {
                        wr.WriteLine("'" + info);
                    }
                }
                catch (Exception)
                {
                    return false;
                }
            }
            // Reached both after a saved workbook and after a written text line.
            return true;
        }

        /// <summary>
        /// Quits and releases the COM object, then closes the EXCEL process that excelApp runs in,
        /// and no other.
        /// </summary>
        public static bool KillExcel(Excel.Application excelApp)
        {
            try
            {
                if (excelApp != null)
                {
                    int nExcelId;
                    // The window handle is read before Quit and the COM release, because the
                    // object cannot be queried after them. The handle gives the id of the process
                    // that owns that window.
                    GetWindowThreadProcessId(new IntPtr(excelApp.Hwnd), out nExcelId);
                    excelApp.Quit();
                    Marshal.ReleaseComObject(excelApp);
                    foreach (Process process in Process.GetProcessesByName("EXCEL").Where(p => p.Id == nExcelId))
                    {
                        // CloseMainWindow returns false when the process has no main window, and
                        // such an instance is killed outright.
                        if (!process.CloseMainWindow())
                        {
                            process.Kill();
                        }
                    }

                    return true;
                }
            }
            catch
            {
                return false;
            }

            // A null excelApp counts as nothing to close and reports true.
            return true;
        }
    }
}
