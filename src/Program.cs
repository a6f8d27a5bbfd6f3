/*
 * Runs one cleanup pass: load settings, collect eligible items, and if any exist move them into a
 * new dated folder and log their names.
 */
using System;


namespace DesktopClear
{
    internal class Program
    {

        static void Main(string[] args)
        {

            //設定ファイルを読み込む
            var c = new Config();

            //検査対象
            var targetDir = new TargetDir(c.isDesktop, c.targetDir);

            //検査クラス
            var fileCheck = new FileCheck(c);

            //検査対象のリストを作成
            var target = new Target(targetDir, fileCheck);

            if (target.Exists())
            {

                //移動先フォルダ作成
                var toDir = new ToDir();

                // False when that folder already exists, e.g. a second run on the same day with
                // isDay, so nothing moves.
                if (toDir.CreateDir(c.isDay, c.isToDir, c.toDir))
                {
                    //ファイルを移動
                    toDir.MoveDir(target.Dirs());
                    toDir.MoveFile(target.Files());


                    //リスト作成
                    toDir.WriteList();
                }
            }

            System.Console.WriteLine("終了");
        }
    }
}
