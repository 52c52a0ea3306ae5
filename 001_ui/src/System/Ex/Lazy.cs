/*
 * Holds a value that a factory produces the first time Value is read; later reads return the same
 * value. The factory reference itself serves as the "not yet created" flag.
 */
using System;

namespace System.Ex
{
    /// <summary>
    /// 初回参照時に生成される値。
    /// </summary>
    public class Lazy<T>
    {
        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Lazy()
            : this(() => default(T))
        {
        }

        /// <summary>
        /// 値を生成する関数を指定するコンストラクタ
        /// </summary>
        /// <param name="valueFactory"></param>
        public Lazy(Func<T> valueFactory)
        {
            // A null factory is replaced by one that returns default(T), so Value never has to
            // check for null.
            this.valueFactory = valueFactory != null ? valueFactory : () => default(T);
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// 値が生成されているかどうか。
        /// </summary>
        public bool IsValueCreated
        {
            get { return this.valueFactory == null; }
        }

        /// <summary>
        /// 値
        /// </summary>
        public T Value
        {
            get
            {
                // After a successful call the factory is set to null, which marks the value as
                // created and lets anything the factory captured be collected. If the factory
                // throws, the field is not cleared and the next read runs it again.
                if (!this.IsValueCreated)
                {
                    this.value = this.valueFactory();
                    this.valueFactory = null;
                }

                return this.value;
            }
        }
        #endregion

        #region メンバ関数

        /// <summary>
        /// 値を文字列化する。
        /// 生成されていない場合は、"値は作成されていません" という文字列を
        /// 生成された場合は、値を文字列化した値を返す。
        /// </summary>
        /// <returns>変換された文字列</returns>
        public override string ToString()
        {
            // Before creation, a fixed message is returned without running the factory. Afterwards
            // value.ToString() is called, which throws when T is a reference type and the value is
            // null.
            return !this.IsValueCreated ? "値は作成されていません" : this.value.ToString();
        }
        #endregion

        #region フィールド

        /// <summary>
        /// 値
        /// </summary>
        private T value;

        /// <summary>
        /// 値を生成する関数
        /// </summary>
        private Func<T> valueFactory;
        #endregion
    }
}
