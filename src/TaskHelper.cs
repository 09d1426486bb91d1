/*
 * Starts delegates as background tasks and returns the Task, so callers can wait on it or read its
 * result. Each Start overload picks its creation options through CreationOptions, which looks at
 * thread pool capacity at the moment of the call. Overloads that take arguments pack the delegate
 * and its arguments into one object array and pass it as the task's state. Inside the task they
 * unpack the array by position and invoke the delegate. Exceptions thrown by the delegate are
 * stored on the returned Task rather than thrown to the caller.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Brarolix.Dalvazo.Adapter
{
    /// <summary>
    ///  任务帮助类
    /// </summary>
    public class TaskHelper
    {
        #region Task线程无参无返回值
        /// <summary>
        /// 线程无参无返回值
        /// </summary>
        /// <param name="action">方法</param>
        /// <returns>线程</returns>
        public static Task Start(Action action)
        {
            // CreationOptions is read again on every call, so two calls made a moment apart can
            // get different options.
            return Task.Factory.StartNew(action, CreationOptions);
        }

        /// <summary>
        /// 新线程长时间执行
        /// </summary>
        /// <param name="action">方法</param>
        /// <returns>线程</returns>
        public static Task StartNewThread(Action action)
        {
            // Always asks for LongRunning, which usually gives a dedicated thread, whatever the
            // thread pool's state.
            return Task.Factory.StartNew(action, TaskCreationOptions.LongRunning);
        }
        #endregion

        #region Task线程单参无返回值（state前面已经设置，方法内实参）
        /// <summary>
        /// 线程单参无返回值
        /// </summary>
        /// <typeparam name="T">任意类型</typeparam>
        /// <param name="action">无返回值方法（限制只有一个参数的方法）</param>
        /// <param name="userState">方法内实参</param>
        /// <returns>线程</returns>
        public static Task Start<T>(Action<T> action, T userState)
        {
            // Index 0 holds the delegate and index 1 the argument; the lambda below reads them
            // back at these same positions.
            var state = new object[] { action, userState };

            return Task.Factory.StartNew(obj =>
            {
                Action<T> method = (obj as object[])[0] as Action<T>;
                // A null reference argument comes through as null, and a value type comes through
                // boxed, so the cast back to T succeeds.
                T arg = (T)(obj as object[])[1];
                method.Invoke(arg);
            }, state, CreationOptions);
        }
        #endregion

        #region Task线程2参无返回值（state前面已经设置，方法内实参）

        public static Task Start<T1, T2>(Action<T1, T2> action, T1 userState1, T2 userState2)
        {
            // Same layout as the one-argument overload: delegate first, then the arguments in
            // parameter order at indexes 1 and 2.
            var state = new object[] { action, userState1, userState2 };

            return Task.Factory.StartNew(obj =>
            {
                Action<T1, T2> method = (obj as object[])[0] as Action<T1, T2>;
                T1 arg1 = (T1)(obj as object[])[1];
                T2 arg2 = (T2)(obj as object[])[2];
                method.Invoke(arg1, arg2);
            }, state, CreationOptions);
        }
        #endregion

        #region Task线程3参无返回值（state前面已经设置，方法内实参）

        public static Task Start<T1, T2, T3>(Action<T1, T2, T3> action, T1 userState1, T2 userState2, T3 userState3)
        {
            // Indexes 1 to 3 hold the arguments in parameter order and must match the reads inside
            // the lambda.
            var state = new object[] { action, userState1, userState2, userState3 };

            return Task.Factory.StartNew(obj =>
            {
                Action<T1, T2, T3> method = (obj as object[])[0] as Action<T1, T2, T3>;
                T1 arg1 = (T1)(obj as object[])[1];
                T2 arg2 = (T2)(obj as object[])[2];
                T3 arg3 = (T3)(obj as object[])[3];
                method.Invoke(arg1, arg2, arg3);
            }, state, CreationOptions);
        }


        #endregion

        #region Task线程<泛型R>返回值
        /// <summary>
        /// 线程返回值<泛型R>
        /// </summary>
        /// <typeparam name="R">返回值</typeparam>
        /// <param name="action">带返回值的方法</param>
        /// <returns>线程</returns>
        public static Task<R> Start<R>(Func<R> action)
        {
            // The Func overload of StartNew is chosen here, so the task's Result is the value the
            // delegate returns.
            return Task.Factory.StartNew(action, CreationOptions);
        }

        #endregion

        #region Task线程<泛型T;R>返回值
        /// <summary>
        /// 线程返回值<泛型T;R>
        /// </summary>
        /// <typeparam name="T">参数</typeparam>
        /// <typeparam name="R">返回值</typeparam>
        /// <param name="action">带返回值的方法</param>
        /// <returns>线程</returns>
        public static Task<R> Start<T, R>(Func<T, R> action, T userState)
        {
            var state = new object[] { action, userState };
            // The lambda returns the delegate's value, so StartNew yields a Task of R and not a
            // plain Task.
            return Task.Factory.StartNew(obj =>
             {
                 Func<T, R> method = (obj as object[])[0] as Func<T, R>;
                 T arg = (T)(obj as object[])[1];
                 return method.Invoke(arg);
             }, state, CreationOptions);
        }


        #endregion

        #region Task线程<泛型T1;T2;R>返回值
        /// <summary>
        /// 线程返回值<泛型1;T2;R>
        /// </summary>
        /// <typeparam name="T">参数</typeparam>
        /// <typeparam name="R">返回值</typeparam>
        /// <param name="action">带返回值的方法</param>
        /// <returns>线程</returns>
        public static Task<R> Start<T1, T2, R>(Func<T1, T2, R> action, T1 userState1, T2 userState2)
        {
            var state = new object[] { action, userState1, userState2 };
            // The delegate at index 0 is invoked with the arguments at indexes 1 and 2, and its
            // return value becomes the task's result.
            return Task.Factory.StartNew(obj =>
            {
                Func<T1, T2, R> method = (obj as object[])[0] as Func<T1, T2, R>;
                T1 arg1 = (T1)(obj as object[])[1];
                T2 arg2 = (T2)(obj as object[])[2];
                return method.Invoke(arg1, arg2);
            }, state, CreationOptions);
        }
        #endregion

        #region 私有
        public static TaskCreationOptions CreationOptions
        {
            get
            {
                int wt = 0;
                int cpt = 0;
                // Only the worker thread count is used; the completion port count is read but
                // ignored.
                ThreadPool.GetAvailableThreads(out wt, out cpt);
                // With 2 or more free workers, for example wt = 5, the task is queued to the pool
                // as PreferFairness. With 1 or 0 free, it gets LongRunning so it does not wait for
                // a pool thread.
                if (wt >= 2)
                    return TaskCreationOptions.PreferFairness;
                else
                    return TaskCreationOptions.LongRunning;
            }
        }

        
        #endregion  
    }
}
