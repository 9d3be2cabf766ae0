namespace RenreRa
//--------------------------------
//キー入力のインスタンス作成
//--------------------------------
/*
    KeyProc Create(static)
     インスタンスの生成（ゲームプロシージャで使用）

    void Init()
     変数の初期化

    void Set_EveKey(int In_iKey, bool In_bBol)
     キー設定値更新(0:↑, 1:↓, 2:→, 3:←, 4:Esc, 5:Z, 6:X, 7:C, 8:V,
                    9:A, 10:S, 11:D, 12:LC, 13:F11, 14:R, 15:T)
    bool Check_EveKey(int In_iKey)
     キー設定値取得(0:↑, 1:↓, 2:→, 3:←, 4:Esc, 5:Z, 6:X, 7:C, 8:V,
                    9:A, 10:S, 11:D, 12:LC, 13:F11, 14:R, 15:T)
    void Reset_EveKey()
     キー設定値全リセット
*/

/*
    void Set(int In_iKey, int In_iVal)
     キー押下値更新(0:↑, 1:↓, 2:→, 3:←, 4:Esc, 5:Z, 6:X, 7:C, 8:V,
                    9:A, 10:S, 11:D, 12:LC, 13:F11, 14:R, 15:T)
    int Check(int In_iKey)
     キー押下値取得(0:↑, 1:↓, 2:→, 3:←, 4:Esc, 5:Z, 6:X, 7:C, 8:V,
                    9:A, 10:S, 11:D, 12:LC, 13:F11, 14:R, 15:T)

    void Add(int In_iKey)
     キー押下値を１進める
    void Zero(int In_iKey)
     キー押下値を０にする

    void Update()
     キー押下値を更新（16キーすべて）
*/
//キー入力クラス
//----------------押下シーケンス
//1.Form.KeyDown
//
//
//2.MainFormProc.Meas
//3.ゲームシーンProc.Meas
//4.KeyProc.Update()
//
//
//5.MainFormProc.View
//6.ゲームシーンProc.View
//
//
//----------------解除シーケンス
//1.Form.KeyUp
//
//
//2.MainFormProc.Meas
//3.ゲームシーンProc.Meas
//4.KeyProc.Update()
//
//
//5.MainFormProc.View
//6.ゲームシーンProc.View
//
////次回のMeasには先ほど、Setした'iKey'の値を参照することでキープレス状態を確認する
{
    /// <summary>
    /// One shared instance through Create. The arrays stay null until Init runs, so every other
    /// member needs Init first.
    /// </summary>
    public class KeyProc
    {
        //押したキーを保存
        private bool[] bKey;

        //キーの回数を保存
        private int[] iKey;

        //インスタンスメソッドで使用する場合はインスタンス作成
        private static KeyProc MeCalc = new KeyProc();

        ///無名コンストラクタ
        public KeyProc() { }

        //インスタンスの生成
        public static KeyProc Create
        {
            get { return KeyProc.MeCalc; }
        }

        //変数初期化
        public void Init()
        {
            //配列の要素数を指定
            //上、下、右、左、Esc、Z、X、C、V、A、S、D、Ctrl、F11、R、T
            bKey = new bool[DEF.KEY_MAX];
            iKey = new int[DEF.KEY_MAX];

            //繰り返し
            for (int i = 0; i < DEF.KEY_MAX; i++)
            {
                Set_EveKey(i, false);
                Set(i, 0);
            }
        }

        //キー設定値の設定
        public void Set_EveKey(int In_iKey, bool In_bBol)
        {
            // bKey holds the raw down or up state from the form events; iKey holds how many
            // updates the key has stayed down.
            bKey[In_iKey] = In_bBol;
        }

        //キー設定値の取得
        public bool Check_EveKey(int In_iKey)
        {
            return bKey[In_iKey];
        }

        //キー設定値のリセット
        public void Reset_EveKey()
        {
            for (int i = 0; i < DEF.KEY_MAX; i++)
            { 
                Set_EveKey(i, false); 
            }
        }

        //キー押下値の設定
        public void Set(int In_iKey, int In_iVal)
        {
            //指定値をセット
            iKey[In_iKey] = In_iVal;

            //120を超えた場合(フリーズ対策)
            int MaxTime = 120;
            // Capped at 120 so the count stays bounded however long a key is held. The nested Set
            // call then ends, because 120 is not above the cap.
            if (MaxTime < Check(In_iKey))
            {
                Set(In_iKey, MaxTime);
            }
        }

        //キー押下値の取得
        public int Check(int In_iKey)
        {
            return iKey[In_iKey];
        }

        //保存してある数値を'１'進める
        private void Add(int In_iKey)
        {
            Set(In_iKey, Check(In_iKey) + 1);
        }

        //保存してあるキー押下値を'0'にする
        private void Zero(int In_iKey)
        {
            Set(In_iKey, 0);
        }

        ///キー押下値を更新
        public void Update()
        {
            for (int i = 0; i < DEF.KEY_MAX; i++)
            {
                // After Update, a count of 1 means the key went down this frame. Callers test == 1
                // to act once per press, not once per frame.
                if (Check_EveKey(i) == true)
                {
                    //'Set_EveKey'した状態ならば１進める
                    Add(i);
                }
                else
                {
                    //'Set_EveKey'しない場合は0にする
                    Zero(i);
                }
            }
        }
    }
}
