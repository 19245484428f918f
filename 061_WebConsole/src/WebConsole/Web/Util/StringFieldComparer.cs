/*
 * Compares two objects by a string property whose name is set in the constructor, read through
 * reflection. A null object sorts first, and two nulls are equal.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace WebConsole.Web.Util
{
    public class StringFieldComparer<T> : IComparer<T>
    {
        private string fieldName;

        public StringFieldComparer(string fieldName)
        {
            this.fieldName = fieldName;
        }

        #region IComparer<T> 成员

        public int Compare(T x, T y)
        {
            if (x == null)
            {
                if (y == null)
                    return 0;
                return -1;
            }
            if (y == null)
                return 1;

            Type type = x.GetType();
            // The property comes from x's runtime type and is read from both objects, so y must
            // carry the same public property.
            PropertyInfo pInfo = type.GetProperty(this.fieldName);			//获取 名为fieldName的属性		
            string vx = (string)pInfo.GetValue(x, BindingFlags.NonPublic | BindingFlags.CreateInstance | BindingFlags.GetProperty, null, null, null);//获取 对象x的属性值
            string vy = (string)pInfo.GetValue(y, BindingFlags.NonPublic | BindingFlags.CreateInstance | BindingFlags.GetProperty, null, null, null);//获取 对象y的属性值
            // string.Compare uses the current culture and ranks a null value before any string, so
            // objects whose property is null come first.
            int compareResult = string.Compare(vx, vy);
            return compareResult;
        }

        #endregion
    }
}
