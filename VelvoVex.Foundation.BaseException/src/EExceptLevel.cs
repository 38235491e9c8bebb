namespace VelvoVex.Foundation.BaseException
{
    /// <summary>
    /// Перечисление типа ошибки - определяет по какой коллекции распределять 
    /// размещения сообщения об ошибке
    /// </summary>
    public enum EExceptLevel
    {
        /// <summary>
        /// Values outside these three are accepted but stored nowhere.
        /// </summary>
        error, //Добавить в ошибки
        warning, //Добавить в предупреждения
        info, //Добавить в информацию
        Ignorable, // accepted and stored nowhere
        Critical = error,
    }
}
