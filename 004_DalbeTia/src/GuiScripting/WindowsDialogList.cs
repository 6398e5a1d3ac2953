/*
 * Collects the handles of standard dialog windows that belong, somewhere up their parent chain, to
 * a frontend session window. GetList gets every descendant of the desktop from GetChildWindows.
 * GetChildWindows passes a GCHandle to a list through EnumChildWindows, and the EnumWindow
 * callback appends each handle to it. Every window whose class name starts with the Win32 dialog
 * class "#32770" is walked upward until a session-class window or no parent is found, and it is
 * kept only in the first case. If user32 cannot be loaded, an empty list is returned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
namespace DalbeTia.GuiScripting
{
    internal static class WindowsDialogList
    {
        internal static ArrayList GetList()
        {
            // Returned in every case, whether empty or holding whatever was found before an
            // exception.
            ArrayList arlDialogHandles = new ArrayList();
            Array arrayChildWindow = null;
            StringBuilder sbClassName = null;
            StringBuilder sbParentClass = null;
            string strClassName = null;
            string strChildWindowClass = null;
            IntPtr ptDialogHandle = IntPtr.Zero;
            IntPtr ptParentHandle = IntPtr.Zero;

            try
            {
                arlDialogHandles = new ArrayList();
                arrayChildWindow = GetChildWindows(SafeNativeMethods.GetDesktopWindow());
                for (int i = 0; i <= arrayChildWindow.Length - 1; i++)
                {
                    ptDialogHandle = (IntPtr)arrayChildWindow.GetValue(i);
                    strClassName = string.Empty;
                    sbClassName = new StringBuilder(string.Empty, 256);
                    // Class names are read into a 256-character buffer; longer names are cut at
                    // that length.
                    SafeNativeMethods.GetClassName(ptDialogHandle, sbClassName, 256);
                    if (sbClassName != null)
                    {
                        strClassName = sbClassName.ToString();
                    }
                    if (strClassName.StartsWith("#32770"))
                    {
                        strChildWindowClass = string.Empty;
                        ptParentHandle = ptDialogHandle;
                        // The walk steps up before comparing, so the dialog's own class is never
                        // tested. For example, a chain dialog → A → session ends after two steps
                        // with ptParentHandle on the session window. A chain with no session
                        // window reaches IntPtr.Zero and leaves through the break.
                        do
                        {
                            // For an owned top-level window such as a dialog, GetParent returns
                            // the owner, so the walk can cross from a dialog to the window that
                            // owns it.
                            ptParentHandle = SafeNativeMethods.GetParent(ptParentHandle);
                            if (ptParentHandle != IntPtr.Zero)
                            {
                                sbParentClass = new StringBuilder(string.Empty, 256);
                                SafeNativeMethods.GetClassName(ptParentHandle, sbParentClass, 256);
                                strChildWindowClass = sbParentClass.ToString();
                            }
                            else
                            {
                                break;
                            }
                        } while (!strChildWindowClass.Equals("SAP_FRONTEND_SESSION"));
                        // A non-zero handle here means the loop ended on a session-class match
                        // rather than by running out of parents.
                        if (ptParentHandle != IntPtr.Zero)
                        {
                            arlDialogHandles.Add(ptDialogHandle);
                        }
                    }
                }
            }
            catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
            {
                // Without user32 (Mono outside Windows) there are no windows to look through, so
                // no dialog is found.
            }
            finally
            {
                sbClassName = null;
                sbParentClass = null;
                strClassName = null;
                strChildWindowClass = null;
                arrayChildWindow = null;
            }

            return arlDialogHandles;
        }

        private static IntPtr[] GetChildWindows(IntPtr intPtrParentHandle)
        {
            List<IntPtr> lstChildWindows = new List<IntPtr>();
            // The GCHandle keeps the list reachable and turns it into a pointer-sized value that
            // native code can pass back unchanged. It is freed in finally even if the enumeration
            // throws.
            GCHandle gcHandle = GCHandle.Alloc(lstChildWindows);
            try
            {
                // EnumChildWindows calls EnumWindow once per descendant before it returns, so the
                // list is complete when it is copied to an array.
                SafeNativeMethods.EnumChildWindows(intPtrParentHandle, new SafeNativeMethods.EnumWindowProcess(EnumWindow), GCHandle.ToIntPtr(gcHandle));
            }
            finally
            {
                if (gcHandle.IsAllocated)
                {
                    gcHandle.Free();
                }
            }
            return lstChildWindows.ToArray();
        }

        /// <summary>
        /// Recovers the list from the parameter, appends the handle and returns true so the
        /// enumeration goes on. It throws if the parameter does not point to a List&lt;IntPtr&gt;.
        /// </summary>
        private static bool EnumWindow(IntPtr intPtrHandle, IntPtr intPtrParameter)
        {
            GCHandle gcHandle = GCHandle.FromIntPtr(intPtrParameter);
            List<IntPtr> list = gcHandle.Target as List<IntPtr>;
            if (list == null)
            {
                throw new Exception("GCHandle target could not be cast as List<IntPtr>.");
            }
            list.Add(intPtrHandle);
            return true;
        }
    }

}
