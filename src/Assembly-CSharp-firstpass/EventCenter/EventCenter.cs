/*
 * Keeps one static table that maps each EventType to a single combined delegate, so listeners
 * subscribe by event key and senders call all of them without holding references to each other.
 * The Add and Remove overloads first run a check that allows only one delegate signature per
 * event. They then combine or subtract with the delegate operators, and removal drops the key once
 * no listener is left. The Broadcast overloads look up the key, cast the stored delegate to the
 * signature that matches their arguments, and invoke it. An event with no entry does nothing. The
 * table is static, so every caller in the process shares it.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

// 事件中心
public class EventCenter
{
    /// <summary>
    /// Keys are removed when their delegate becomes null, so a key that is present holds the
    /// combined invocation list of its listeners.
    /// </summary>
    private static Dictionary<EventType, Delegate> m_eventTable = new Dictionary<EventType, Delegate>();

    //不同事件添加不同的委托函数
    private static void OnListenerAdding(EventType eventType, Delegate callBack)
    {
        //如果事件表没有事件Key
        if (!m_eventTable.ContainsKey(eventType))
        {
            // Seeding null lets the caller index the key without a check and cast it, because
            // casting null to any CallBack type succeeds and null + callBack yields callBack.
            m_eventTable.Add(eventType, null);              //添加事件与委托（初始化为null，便于赋值）
        }

        Delegate value = m_eventTable[eventType];
        if (value != null)                                  //该事件已经被添加，重复事件
        {
            // Compares exact runtime types, so registering CallBack<int> and then CallBack<float>
            // on the same event throws here instead of as an InvalidCastException in AddListener's
            // cast.
            if (value.GetType() != callBack.GetType())      //不同类型
            {
                throw new Exception(string.Format("尝试为事件{0}添加不同类型的委托，当前事件对应的委托是{1}，要添加的类型为{2}", eventType, value.GetType(), callBack.GetType()));
            }

        }
    }

    /// <summary>
    /// The key must exist, hold a delegate and match the signature before subtraction. A callback
    /// of the right type that was never added passes these checks and leaves the delegate
    /// unchanged.
    /// </summary>
    private static void OnListenerRemove(EventType eventType, Delegate callBack)
    {
        if (m_eventTable.ContainsKey(eventType))
        {
            Delegate value = m_eventTable[eventType];

            if (value == null)
            {
                throw new Exception(string.Format("移除监听错误：事件{0}没有对应的委托", eventType)); //委托不存在
            }

            if (value.GetType() != callBack.GetType())
            {
                throw new Exception(string.Format("移除监听错误：尝试为事件{0}移除不同类型的委托，当前委托类型为{1}，要移除的委托类型为{2}", eventType, value.GetType(), callBack.GetType()));
            }

        }
        else
        {
            throw new Exception(string.Format("移除监听错误：没有事件{0}码", eventType));
        }
    }

    /// <summary>
    /// Must run after the subtraction. If the key stayed with a null value, a later Broadcast would
    /// find it, the 'as' cast would give null, and it would throw instead of doing nothing.
    /// </summary>
    private static void OnListenerRemoved(EventType eventType)
    {
        if (m_eventTable[eventType] == null)
        {
            m_eventTable.Remove(eventType);
        }
    }

    //不同事件的监听 分为无参数，有一个参数，有两个参数等等类型
    public static void AddListener(EventType eventType, CallBack callBack)
    {
        OnListenerAdding(eventType, callBack);
        // Delegate + appends to the invocation list. Adding the same callback twice makes it run
        // twice per broadcast, and one RemoveListener then takes away only one copy.
        m_eventTable[eventType] = (CallBack)m_eventTable[eventType] + callBack;
    }

    public static void AddListener<T>(EventType eventType, CallBack<T> callBack)
    {
        OnListenerAdding(eventType,callBack);
        m_eventTable[eventType] = (CallBack<T>)m_eventTable[eventType] + callBack;
    }

    public static void AddListener<T, X>(EventType eventType, CallBack<T, X> callBack)
    {
        OnListenerAdding(eventType, callBack);
        m_eventTable[eventType] = (CallBack<T, X>)m_eventTable[eventType] + callBack;
    }

    public static void AddListener<T, X, Y>(EventType eventType, CallBack<T, X, Y> callBack)
    {
        OnListenerAdding(eventType, callBack);
        m_eventTable[eventType] = (CallBack<T, X, Y>)m_eventTable[eventType] + callBack;
    }

    public static void AddListener<T, X, Y, Z>(EventType eventType, CallBack<T, X, Y, Z> callBack)
    {
        OnListenerAdding(eventType, callBack);
        m_eventTable[eventType] = (CallBack<T, X, Y, Z>)m_eventTable[eventType] + callBack;
    }

    public static void AddListener<T, X, Y, Z, W>(EventType eventType, CallBack<T, X, Y, Z, W> callBack)
    {
        OnListenerAdding(eventType, callBack);
        m_eventTable[eventType] = (CallBack<T, X, Y, Z, W>)m_eventTable[eventType] + callBack;
    }

    //不同事件的退出监听
    public static void RemoveListener(EventType eventType, CallBack callBack)
    {
        OnListenerRemove(eventType, callBack);
        // Delegate - removes the last occurrence of callBack. If it was the only listener the
        // result is null, which OnListenerRemoved then clears.
        m_eventTable[eventType] = (CallBack)m_eventTable[eventType] - callBack;
        OnListenerRemoved(eventType);
    }

    public static void RemoveListener<T>(EventType eventType, CallBack<T> callBack)
    {
        OnListenerRemove(eventType, callBack);
        m_eventTable[eventType] = (CallBack<T>)m_eventTable[eventType] - callBack;
        OnListenerRemoved(eventType);
    }

    public static void RemoveListener<T, X>(EventType eventType, CallBack<T, X> callBack)
    {
        OnListenerRemove(eventType, callBack);
        m_eventTable[eventType] = (CallBack<T, X>)m_eventTable[eventType] - callBack;
        OnListenerRemoved(eventType);
    }

    public static void RemoveListener<T, X, Y>(EventType eventType, CallBack<T, X, Y> callBack)
    {
        OnListenerRemove(eventType, callBack);
        m_eventTable[eventType] = (CallBack<T, X, Y>)m_eventTable[eventType] - callBack;
        OnListenerRemoved(eventType);
    }

    public static void RemoveListener<T, X, Y, Z>(EventType eventType, CallBack<T, X, Y, Z> callBack)
    {
        OnListenerRemove(eventType, callBack);
        m_eventTable[eventType] = (CallBack<T, X, Y, Z>)m_eventTable[eventType] - callBack;
        OnListenerRemoved(eventType);
    }

    public static void RemoveListener<T, X, Y, Z, W>(EventType eventType, CallBack<T, X, Y, Z, W> callBack)
    {
        OnListenerRemove(eventType, callBack);
        m_eventTable[eventType] = (CallBack<T, X, Y, Z, W>)m_eventTable[eventType] - callBack;
        OnListenerRemoved(eventType);
    }

    //不同事件的广播
    public static void Broadcast(EventType eventType)
    {
        Delegate value;
        // A miss means nobody listens, so broadcasting an event with no listeners is a no-op.
        if (m_eventTable.TryGetValue(eventType, out value))
        {
            // 'as' gives null when the stored delegate has another signature. For example,
            // listeners added as CallBack<int> and a call to Broadcast(eventType) with no
            // arguments end in the exception below.
            CallBack callBack = value as CallBack;

            if (callBack != null)
            {
                // Listeners run in the order they were added. An exception in one stops the ones
                // after it.
                callBack();
            }
            else
            {
                // 这里出错原因是广播了类型不同的委托
                throw new Exception(string.Format("广播事件错误：事件{0}对应的委托有不同的类型", eventType));
            }
        }
    }

    public static void Broadcast<T>(EventType eventType, T arg)
    {
        Delegate value;
        if (m_eventTable.TryGetValue(eventType, out value))
        {
            // T is inferred from the argument's static type. Broadcast(e, 3) looks for
            // CallBack<int>, so listeners added as CallBack<long> fail this cast and the call
            // throws.
            CallBack<T> callBack = value as CallBack<T>;

            if (callBack != null)
            {
                callBack(arg);
            }
            else
            {
                // 这里出错原因是广播了类型不同的委托
                throw new Exception(string.Format("广播事件错误：事件{0}对应的委托有不同的类型", eventType));
            }
        }
    }

    public static void Broadcast<T, X>(EventType eventType, T arg1, X arg2)
    {
        Delegate value;
        if (m_eventTable.TryGetValue(eventType, out value))
        {
            // Both generic arguments must match the registration exactly, in order. CallBack<int,
            // string> does not match a broadcast of ("a", 1).
            CallBack<T, X> callBack = value as CallBack<T, X>;

            if (callBack != null)
            {
                callBack(arg1, arg2);
            }
            else
            {
                // 这里出错原因是广播了类型不同的委托
                throw new Exception(string.Format("广播事件错误：事件{0}对应的委托有不同的类型", eventType));
            }
        }
    }

    public static void Broadcast<T, X, Y>(EventType eventType, T arg1, X arg2, Y arg3)
    {
        Delegate value;
        if (m_eventTable.TryGetValue(eventType, out value))
        {
            // Same lookup, cast and invoke as the other overloads. Argument order must follow the
            // registered signature.
            CallBack<T, X, Y> callBack = value as CallBack<T, X, Y>;

            if (callBack != null)
            {
                callBack(arg1, arg2, arg3);
            }
            else
            {
                // 这里出错原因是广播了类型不同的委托
                throw new Exception(string.Format("广播事件错误：事件{0}对应的委托有不同的类型", eventType));
            }
        }
    }

    public static void Broadcast<T, X, Y, Z>(EventType eventType, T arg1, X arg2, Y arg3, Z arg4)
    {
        Delegate value;
        if (m_eventTable.TryGetValue(eventType, out value))
        {
            // Argument values are passed unchanged to every listener, so a reference-type argument
            // changed by one listener is seen by the next.
            CallBack<T, X, Y, Z> callBack = value as CallBack<T, X, Y, Z>;

            if (callBack != null)
            {
                callBack(arg1, arg2, arg3, arg4);
            }
            else
            {
                // 这里出错原因是广播了类型不同的委托
                throw new Exception(string.Format("广播事件错误：事件{0}对应的委托有不同的类型", eventType));
            }
        }
    }

    public static void Broadcast<T, X, Y, Z, W>(EventType eventType, T arg1, X arg2, Y arg3, Z arg4, W arg5)
    {
        Delegate value;
        if (m_eventTable.TryGetValue(eventType, out value))
        {
            // Five arguments is the most any overload here supports. Longer signatures would need
            // a new pair of Add/Remove overloads and a new Broadcast overload.
            CallBack<T, X, Y, Z, W> callBack = value as CallBack<T, X, Y, Z, W>;

            if (callBack != null)
            {
                callBack(arg1, arg2, arg3, arg4, arg5);
            }
            else
            {
                // 这里出错原因是广播了类型不同的委托
                throw new Exception(string.Format("广播事件错误：事件{0}对应的委托有不同的类型", eventType));
            }
        }
    }

    //广播后执行回调
    public static void Broadcast<T>(EventType eventType, T arg, CallBack toCallBack)
    {
        Delegate value;
        if (m_eventTable.TryGetValue(eventType, out value))
        {
            CallBack<T> callBack = value as CallBack<T>;

            if (callBack != null)
            {
                callBack(arg);
            }
            else
            {
                // 这里出错原因是广播了类型不同的委托
                throw new Exception(string.Format("广播事件错误：事件{0}对应的委托有不同的类型", eventType));
            }

        }

        // Runs after the listeners, and also when the event has no entry. It does not run if the
        // signature check or a listener throws.
        toCallBack();
    }
}
