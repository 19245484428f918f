using System;
using System.Collections.Generic;

namespace ZenvoNor.WBEM
{
    /// <summary>
    /// <see cref="INSTANCE"/> オブジェクトの等価比較を行います。
    /// </summary>
    /// <preliminary/>
    public class INSTANCEComparer : EqualityComparer<INSTANCE>
    {
        /// <summary>
        /// 指定した <see cref="INSTANCE"/> が等しいかどうかを判別します。
        /// </summary>
        /// <param name="i1">
        /// 比較する <see cref="INSTANCE"/>。
        /// </param>
        /// <param name="i2">
        /// 比較する別の <see cref="INSTANCE"/>。
        /// </param>
        /// <returns>
        /// <para><paramref name="i1"/> と <paramref name="i2"/> が等しい場合は true。</para>
        /// <para>それ以外の場合は false。</para>
        /// </returns>
        public override bool Equals(INSTANCE i1, INSTANCE i2)
        {
            //--------------------------------
            // 参照が同じなら true
            //--------------------------------
            if (object.Equals(i1, i2))
            {
                // object.Equals returns true when both are null or when both refer to the same
                // instance, so two null arguments count as equal here.
                return true;
            }

            //--------------------------------
            // どちらかが null なら false
            //--------------------------------
            if (i1 == null || i2 == null)
            {
                // Only one side can be null at this point, because the both-null case has already
                // returned true.
                return false;
            }

            //--------------------------------
            // どちらかの _InstanceName が null なら false
            //--------------------------------
            if (i1._InstanceName == null || i2._InstanceName == null)
            {
                // An instance without an _InstanceName never equals anything else, not even itself
                // through another reference, because the comparison falls back to its name.
                return false;
            }

            //--------------------------------
            // _InstanceName の文字列（大文字小文字区別なし）が等しいかどうかを比較する
            //--------------------------------
            return i1._InstanceName.ToString().Equals(i2._InstanceName.ToString(), StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// 指定した <see cref="INSTANCE"/> のハッシュ コードを返します。
        /// </summary>
        /// <param name="i">
        /// ハッシュ コードを返す <see cref="INSTANCE"/>。
        /// </param>
        /// <returns>
        /// 指定した <see cref="INSTANCE"/> のハッシュ コードを返します。
        /// </returns>
        public override int GetHashCode(INSTANCE i)
        {
            // The hash uses CurrentCultureIgnoreCase to match Equals; a null instance or a null
            // _InstanceName hashes to 0.
            if (i == null || i._InstanceName == null)
            {
                return 0;
            }
            return StringComparer.CurrentCultureIgnoreCase.GetHashCode(i._InstanceName.ToString());
        }
    }
}
