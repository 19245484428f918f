/*
 * Compares two objects by an int property whose name is fixed in the constructor, reading it
 * through reflection. A null object sorts before any non-null one, and two nulls are equal.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace WebConsole.Web.Util
{
    public class IntFieldComparer<T>:IComparer<T>
    {
        private string fieldName;

        public IntFieldComparer(string fieldName)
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
            // The property is looked up on x's runtime type and then read from both x and y, so
            // fieldName must name a public property there and y must have it as well.
            PropertyInfo pInfo = type.GetProperty(this.fieldName);			//获取 名为fieldName的属性		
            // The value is unboxed straight to int, so the property must return an int.
            int vx = (int)pInfo.GetValue(x, BindingFlags.NonPublic | BindingFlags.CreateInstance | BindingFlags.GetProperty, null, null, null);//获取 对象x的属性值
            int vy = (int)pInfo.GetValue(y, BindingFlags.NonPublic | BindingFlags.CreateInstance | BindingFlags.GetProperty, null, null, null);//获取 对象y的属性值
            int compareResult = vx.CompareTo(vy);
            return compareResult;
        }

        #endregion
    }
}
