/// <summary> 
/// 这个是一个标准的线程安全的单例设计模式的实现 
/// </summary> 
/// <typeparam name="T">这个泛型是一个类型，这个类型是一个class，而且对外  
/// 可以调用无参数的构造函数，这个类型不能呢个是一个抽象的类</typeparam> 
public class Singleton<T> where T : class,new()
{
    public Singleton() { }
    /// <summary> 
    /// 这个是一个实现单例设计模式的私有类 
    /// </summary> 
    private class SingletonCreator
    {
        /// <summary>
        /// Built once by the nested class's static initializer, which the runtime runs at most
        /// once. InvokeMember with CreateInstance calls T's parameterless constructor, including a
        /// non-public one.
        /// </summary>
        internal static readonly T Instance =
            typeof(T).InvokeMember(typeof(T).Name,
            System.Reflection.BindingFlags.CreateInstance |
            System.Reflection.BindingFlags.Instance |
            System.Reflection.BindingFlags.Public |
            System.Reflection.BindingFlags.NonPublic,
            null, null, null) as T;    //私有构造方法   
    }

    public static T Instance
    {
        // Every read returns that same object.
        get { return SingletonCreator.Instance; }
    }
}
